using System.Runtime.InteropServices;

namespace Program
{
    /// <summary>
    /// Opens a console window beside the Browser's windows, for debug builds.
    /// </summary>
    public static class MyConsole
    {
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();
    }
}
