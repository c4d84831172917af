/*
 * Extension methods give System.Exception the Java-style calls printStackTrace, getMessage and
 * toString. printStackTrace writes the message and the stack trace on separate lines through
 * EcUtil.println, and dummy does nothing.
 */
using System;

namespace com.almevan.compatibility.java
{
    public static class ExceptionExtensions
    {
        public static void printStackTrace( this Exception _exception) { com.almevan.mobile.EcUtil.println(_exception.Message + "\n" + _exception.StackTrace); }
        public static string getMessage( this Exception _exception) { return _exception.Message; }
        public static string toString ( this Exception _exception) { return _exception.ToString (); }

        public static void dummy(this Exception _exception)
        {
        }
    }

}
