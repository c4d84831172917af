/*
 * Holds a package type read from the first two parts that EcUtil.sSplit yields for the text with
 * "+", ID first and description second, and writes them back in that order, each followed by "+".
 */
using com.almevan.compatibility.java;
using System;
using System.Text;

namespace com.almevan.mobile.data
{
    /// <summary>
    /// PackageTypeItem
    /// </summary>
    public class PackageTypeItem : IPersistable
    {
        public string _text;
        public string PackageTypeID;
        public string Description;

        public PackageTypeItem(string text)
        {
            _text = text;
            string[] arr = EcUtil.sSplit(text, "+");
            // With fewer than two parts both fields stay null, and persisting then gives "++",
            // because null concatenates as empty.
            if (EcUtil.arrayLength(arr) >= 2)
            {
                PackageTypeID = arr[0];
                Description = arr[1];
            }
        }

        public virtual string getPersistenceString()
        {
            StringBuilder buf = new StringBuilder("");
            buf.append(PackageTypeID + "+");
            buf.append(Description + "+");
            return buf.toString();
        }

        public static readonly System.Type type = typeof(PackageTypeItem);
    }
}
