/*
 * Java-style NumberFormatException built on .NET FormatException, so handlers catching
 * FormatException also catch it.
 */
using System;

namespace com.almevan.compatibility.java
{
    public class NumberFormatException : FormatException
    {
        public NumberFormatException():base()
        {
        }

        public NumberFormatException(String message) : base(message)
        {
        }
    }
}
