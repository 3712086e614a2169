// Stand-in for WPF's PresentationFramework.dll, which Mono lacks, with only what the project's
// code that runs under Mono calls: MessageBox.Show(string), used by 002 LANTEVIO when it cannot
// listen on its UDP port. There is no window to show the message in, so it goes to standard error.
using System;

namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
