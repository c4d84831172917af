/*
 * Abstract contract for a base64 encoder or decoder that works in chunks: subclasses implement
 * process and maxOutputSize, and the public output and op fields carry their results. The option
 * constants are distinct powers of two, so they can be OR-ed together.
 */
using com.almevan.compatibility.java;


namespace com.almevan.mobile.data
{
    /// <summary>Utility class for encoding and decoding base64</summary>
    public abstract class Base64Coder
    {
        public const int DEFAULT = 0;
        public const int NO_PADDING = 1;
        public const int NO_WRAP = 2;
        public const int CRLF = 4;
        public const int URL_SAFE = 8;
        public const int NO_CLOSE = 16;

        public byte[] output;
        public int op;

        public abstract bool process(byte[] input, int offset, int len, bool finish);

        public abstract long maxOutputSize(long len);
    }
}
