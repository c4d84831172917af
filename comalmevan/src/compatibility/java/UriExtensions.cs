/*
 * Java-style accessors for a Uri's path, query and scheme. getPath and getQuery both read
 * PathAndQuery, unescaped unless bEscaped is true, and split it where getQueryStartIndex finds the
 * query. getQuery prefers Uri.Query and scans PathAndQuery only when that gives nothing.
 */
using System;

namespace com.almevan.compatibility.java
{
    public static class UriExtensions
    {
        /// <summary>
        /// Returns the index of the first '?', or -1. In escaped mode a literal '?' is still tried
        /// first, then the uppercase and the lowercase percent-encoded forms, so "/a%3Fb" gives 2.
        /// </summary>
        private static int getQueryStartIndex(String s, bool bEscaped)
        {
            int i = s.IndexOf('?');
            if (bEscaped && i == -1)
            {
                i = s.IndexOf("%3F");
            }
            if (bEscaped && i == -1)
            {
                i = s.IndexOf("%3f");
            }
            return i;
        }
        public static String getPath(this Uri _uri)
        {
            return getPath(_uri, false);
        }
        public static String getPath(this Uri _uri, bool bEscaped)
        {
            String s = null;
            if (_uri != null)
            {
                s = bEscaped ? _uri.PathAndQuery : Uri.UnescapeDataString(_uri.PathAndQuery);
                // For "/a/b?x=1" the index is 4 and the cut leaves "/a/b"; a null Uri skips all of
                // this and yields an empty string.
                int queryStartIndex = getQueryStartIndex(s, bEscaped);
                if (queryStartIndex >= 0)
                {
                    s = s.substring(0, queryStartIndex);
                }
            }
            return s != null ? s : "";
        }
        public static String getQuery(this Uri _uri)
        {
            return getQuery(_uri, false);
        }
        public static String getQuery(this Uri _uri, bool bEscaped)
        {
            String s = bEscaped ? _uri.Query : Uri.UnescapeDataString(_uri.Query);
            if (s != null && s.startsWith("?"))
            {
                s = s.substring(1);
            }
            if (s == null || s.Length == 0)
            {
                String sPathAndQuery = bEscaped ? _uri.PathAndQuery : Uri.UnescapeDataString(_uri.PathAndQuery);
                int queryStartIndex = getQueryStartIndex(sPathAndQuery, bEscaped);
                // The bound check skips a bare trailing '?', so for "/p?" nothing is taken and an
                // empty string is returned.
                if (queryStartIndex >= 0 && queryStartIndex + 1 < sPathAndQuery.Length)
                {
                    s = sPathAndQuery.substring(queryStartIndex + 1);
                }
            }
            return s != null ? s : "";
        }
        public static String getScheme(this Uri _uri)
        {
            return _uri.Scheme;
        }
    }
}
