/*
 * Wraps the native local-heap allocate and free calls so that failures raise exceptions instead of
 * returning status values.
 */
using System;


namespace Microsoft.WindowsMobile.Samples.Location 
{
	public class Utils
	{
	    public Utils() {}

            public static IntPtr LocalAlloc(int byteCount)
            {
                // LMEM_ZEROINIT makes the block zero-filled, and a zero pointer means the
                // allocation failed.
                IntPtr ptr = Win32.LocalAlloc(Win32.LMEM_ZEROINIT, byteCount);

                if (ptr == IntPtr.Zero)
                {
                    throw new OutOfMemoryException();
                }

                return ptr;
            }   

            public static void LocalFree(IntPtr hMem)
            {
                IntPtr res = Win32.LocalFree(hMem);

                // The native call returns zero on success, so any other result is raised as an
                // error.
                if (res != IntPtr.Zero)
                {
                    throw new ArgumentException();
                }
            }
        }
}
