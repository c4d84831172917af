/*
 * Lets a bool answer Java-style booleanValue calls by returning itself.
 */
namespace com.almevan.compatibility.java
{
    public static class BooleanExtensions
    {
        public static bool booleanValue(this bool _bool)
        {
            return _bool;
        }
    }
}
