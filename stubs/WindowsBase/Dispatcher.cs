// Stand-in for WPF's WindowsBase.dll under Mono, whose Dispatcher throws NotImplementedException
// from BeginInvoke(Delegate, object[]). Only what the project's code that runs under Mono calls: a
// dispatcher per thread that runs the delegates handed to it, in order, on that thread.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal DispatcherOperation(Delegate method_, object[] args_)
        {
            Method = method_;
            Args = args_;
        }

        internal Delegate Method { get; private set; }
        internal object[] Args { get; private set; }
    }

    public sealed class Dispatcher
    {
        static readonly Dictionary<Thread, Dispatcher> dispatchers = new Dictionary<Thread, Dispatcher>();
        readonly BlockingCollection<DispatcherOperation> queue = new BlockingCollection<DispatcherOperation>();

        Dispatcher()
        {
        }

        /// <summary>
        /// The dispatcher of the calling thread, made on first use.
        /// </summary>
        public static Dispatcher CurrentDispatcher
        {
            get
            {
                lock (dispatchers)
                {
                    Dispatcher dispatcher;
                    if (!dispatchers.TryGetValue(Thread.CurrentThread, out dispatcher))
                        dispatchers[Thread.CurrentThread] = dispatcher = new Dispatcher();
                    return dispatcher;
                }
            }
        }

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            DispatcherOperation operation = new DispatcherOperation(method, args);
            if (!queue.IsAddingCompleted)
                queue.Add(operation);
            return operation;
        }

        /// <summary>
        /// Runs the calling thread's dispatcher until InvokeShutdown.
        /// </summary>
        public static void Run()
        {
            foreach (DispatcherOperation operation in CurrentDispatcher.queue.GetConsumingEnumerable())
                operation.Method.DynamicInvoke(operation.Args);
        }

        public void InvokeShutdown()
        {
            queue.CompleteAdding();
        }
    }
}
