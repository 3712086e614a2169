/*
 * Shares one static Dispatcher field that stays null until some code assigns it.
 */
using System.Windows.Threading;

namespace CommonLibrary
{
    public static class UIDispatcher
    {
        public static Dispatcher DispatcherThread;
    }
}
