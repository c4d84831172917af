/*
 * Declares the coredll.dll local-memory allocate and free functions, imported by ordinal, plus the
 * flag that requests zero-filled memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsMobile.Samples.Location
{
    public class Win32
    {
        public const int LMEM_ZEROINIT = 0x0040;

        [DllImport("coredll.dll", EntryPoint = "#33", SetLastError = true)]
        public static extern IntPtr LocalAlloc(int flags, int byteCount);
        [DllImport("coredll.dll", EntryPoint = "#36", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);
    }
}
