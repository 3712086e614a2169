// Stand-in for the outside high-resolution timer library MicroLibrary, which no package registry
// serves. Written from its callers in 002 LANTEVIO only: a timer that raises MicroTimerElapsed
// every given number of microseconds on its own thread until it is stopped.
using System;
using System.Diagnostics;
using System.Threading;

namespace MicroLibrary
{
    public class MicroTimerEventArgs : EventArgs
    {
        public MicroTimerEventArgs( long elapsedMicroseconds_ )
        {
            ElapsedMicroseconds = elapsedMicroseconds_;
        }

        public long ElapsedMicroseconds { get; private set; }
    }

    public class MicroTimer
    {
        public delegate void MicroTimerElapsedEventHandler( object sender, MicroTimerEventArgs timerEventArgs );

        public event MicroTimerElapsedEventHandler MicroTimerElapsed;

        private readonly long intervalMicroseconds;
        private volatile bool running;
        private volatile Thread thread;

        public MicroTimer( long timerIntervalInMicroseconds_ )
        {
            intervalMicroseconds = timerIntervalInMicroseconds_;
        }

        public bool Enabled
        {
            get { return running; }
            set
            {
                if( value )
                    Start();
                else
                    Stop();
            }
        }

        public void Start()
        {
            lock( this )
            {
                if( running )
                    return;
                running = true;
                thread = new Thread( Run ) { IsBackground = true, Priority = ThreadPriority.Highest };
                thread.Start();
            }
        }

        /// <summary>
        /// Returns at once, so a handler may stop the timer from its own thread; no event is
        /// raised after the one in progress.
        /// </summary>
        public void Stop()
        {
            running = false;
        }

        private void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            long next = intervalMicroseconds;
            // A thread that a restart has replaced ends here, so only one thread runs the timer.
            while( running && thread == Thread.CurrentThread )
            {
                long now = clock.ElapsedTicks * 1000000L / Stopwatch.Frequency;
                if( now < next )
                {
                    long wait = next - now;
                    if( wait > 2000 )
                        Thread.Sleep( (int)( ( wait - 1000 ) / 1000 ) );
                    else
                        Thread.SpinWait( 20 );
                    continue;
                }
                next += intervalMicroseconds;
                MicroTimerElapsedEventHandler handler = MicroTimerElapsed;
                if( handler != null )
                    handler( this, new MicroTimerEventArgs( now ) );
            }
        }
    }
}
