/*
 * Gives System.Type Java-style lowercase reflection methods, each forwarding directly to the
 * matching Type member, so calling code can keep Java-style names.
 */
using System;

namespace com.almevan.compatibility.java
{
    public static class JavaClassExtensions
    {
        public static bool isInterface(this Type _type)
        {
            return _type.IsInterface;
        }

        public static bool isAssignableFrom(this Type _type, Type otherType)
        {
            return _type.IsAssignableFrom(otherType);
        }

        public static bool isInstance(this Type _type, object obj)
        {
            // IsInstanceOfType returns false for a null obj.
            return _type.IsInstanceOfType(obj);
        }

        public static bool isArray(this Type _type)
        {
            return _type.IsArray;
        }
    }
}
