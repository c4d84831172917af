/*
 * A list row that holds one or more text columns, an integer, an arbitrary object and a checked
 * flag, and exposes them through read-only properties for data binding. Columns are joined through
 * concat, which skips null or empty entries and puts a single space between the pieces it keeps.
 * Sorting goes through compareTo, which relies on compareValue: an int[] of column indexes chooses
 * the text to compare, while Double or Date values are compared directly. When no branch of
 * compareTo applies, the result stays -1. Static helpers save and restore the checked flags of a
 * Vector of items by position.
 */
using System;
using System.ComponentModel;	// for PropertyChanged and INotifyPropertyChanged
using System.Windows.Forms;
using System.Collections;		// for IEnumerator

using com.almevan.compatibility.java;
using Double = com.almevan.compatibility.java.Double;

namespace com.almevan.mobile.data
{
    public class EcListItem : Comparable, INotifyPropertyChanged
    {
        public static readonly Type type = typeof(EcListItem);

        public const int COMPARE_TYPE_STRING = 0;
        public const int COMPARE_TYPE_DOUBLE = 1;

        /// <summary>
        /// Column strings, which may contain null entries; getText returns those as an empty string
        /// and concat skips them.
        /// </summary>
        public String[] text;
        public int intData;	// index or code
        public Object objData;
        public bool bChecked;

        // properties for databinding
        public String Text { get { return toString(); } }
        /// <summary>
        /// Binding access to the first sixteen columns; an index past the end of text yields ""
        /// through getText rather than an exception.
        /// </summary>
        public String Text0 { get { return getText(0); } }
        public String Text1 { get { return getText(1); } }
        public String Text2 { get { return getText(2); } }
        public String Text3 { get { return getText(3); } }
        public String Text4 { get { return getText(4); } }
        public String Text5 { get { return getText(5); } }
        public String Text6 { get { return getText(6); } }
        public String Text7 { get { return getText(7); } }
        public String Text8 { get { return getText(8); } }
        public String Text9 { get { return getText(9); } }
        public String Text10 { get { return getText(10); } }
        public String Text11 { get { return getText(11); } }
        public String Text12 { get { return getText(12); } }
        public String Text13 { get { return getText(13); } }
        public String Text14 { get { return getText(14); } }
        public String Text15 { get { return getText(15); } }

        public int IntData { get { return intData; } }
        public Object ObjData { get { return objData; } }
        public bool IsChecked
        {
            get
            { return bChecked; }
            // Raises PropertyChanged on every set, even when the value is unchanged; writing
            // bChecked directly raises nothing.
            set
            {
                bChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Exposes the item itself as a property value.
        /// </summary>
        public EcListItem This { get { return this; } }

        //--------------------------------------------------
        public event PropertyChangedEventHandler PropertyChanged;


        //--------------------------------------------------
        // backing value for property comparison
        // can be int[], Double, Date
        public Object compareValue;

        //--------------------------------------------------
        public EcListItem(String text, int intData, Object objData)
            : this(new String[] { text }, intData, objData)
        {
        }

        public EcListItem(String[] text, int intData, Object objData)
        {
            // The caller's array is stored by reference, not copied, so later changes to it show
            // up here and clearText writes into it.
            this.text = text;
            this.intData = intData;
            this.objData = objData;
        }

        // pass true to clear text[0]; pass false to leave text[0] alone
        public virtual void clearText(bool bClearText0)
        {
            int length = EcUtil.arrayLength(text);

            // Starting at 1 keeps column 0; for example, {"a","b","c"} with false becomes
            // {"a","",""}, and with true becomes {"","",""}.
            for (int i = bClearText0 ? 0 : 1; i < length; i++)
            {
                text[i] = "";
            }
        }

        public override String ToString()
        {
            return toString();
        }

        public virtual String toString()
        {
            String s = "";
            int n = EcUtil.arrayLength(text);

            for (int i = 0; i < n; i++)
            {
                // Each non-empty column is appended in order, so text {"A", null, "B"} yields "A
                // B".
                s = concat(this, s, i);
            }

            return s;
        }

        public virtual String getText(int index)
        {
            String s = "";

            if (text != null)
            {
                int n = EcUtil.arrayLength(text);
                if ((0 <= index) && (index < n))
                {
                    if (text[index] != null)
                    {
                        s = text[index];
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Both bounds are inclusive, and concat skips out-of-range indexes, so getText(-1, 5) on a
        /// two-column item returns both columns joined.
        /// </summary>
        public virtual String getText(int fromIndex, int toIndex)
        {
            String s = "";

            for (int i = fromIndex; i <= toIndex; i++)
            {
                s = concat(this, s, i);
            }

            return s;
        }

        protected static String concat(EcListItem ecli, String s, int i)
        {
            // A null accumulator is treated as empty, so the result is never null once concat has
            // run.
            if (s == null)
            {
                s = "";
            }

            if ((ecli != null) &&
                ((0 <= i) && (i < EcUtil.arrayLength(ecli.text))) &&
                (!EcUtil.isNullEmpty(ecli.text[i])))
            {
                // add space only if list item is not empty
                if ((s.length() > 0) &&
                    (!s.endsWith(" ")) &&
                    (!s.endsWith("\n")))
                {
                    s += " ";
                }

                s += ecli.text[i];
            }

            return s;
        }

        protected static String getCompareString(EcListItem ecli)
        {
            // Stays null when the item is null, or when compareValue is an int[] with no index
            // inside text; compareTo then leaves its result at -1.
            String s = null;

            if (ecli != null)
            {
                // if compareValue is an Int[] of indexes then use the text corresponding to those indexes
                // else use toString()
                if (EcUtil.isInstanceOf(Types.intArray_t, ecli.compareValue))
                {
                    int[] iIndexes = (int[])ecli.compareValue;
                    int len_text = EcUtil.arrayLength(ecli.text);
                    for (int i = 0, len = EcUtil.arrayLength(iIndexes); i < len; i++)
                    {
                        // if it's within range
                        if ((0 <= iIndexes[i]) && (iIndexes[i] < len_text))
                        {
                            // Columns are joined in the order listed in compareValue, so indexes
                            // {2,0} on {"a","b","c"} give "c a".
                            s = concat(ecli, s, iIndexes[i]);
                        }
                    }
                }
                else
                {
                    s = ecli.toString();
                }
            }

            return s;
        }

        public virtual int compareTo(Object obj)
        {
            int iRet = -1;

            // if the other object is an EcListItem
            if (EcUtil.isInstanceOf(type, obj))
            {
                EcListItem ecli = (EcListItem)obj;

                // if compareValue is an Int[] of indexes then use the text corresponding to those indexes
                if (EcUtil.isInstanceOf(Types.intArray_t, this.compareValue) && EcUtil.isInstanceOf(Types.intArray_t, ecli.compareValue))
                {
                    String s1 = getCompareString(this);
                    String s2 = getCompareString(ecli);

                    // If either compare string is null (no in-range indexes), the comparison is
                    // skipped and -1 is returned.
                    if ((s1 != null) && (s2 != null))
                    {
                        iRet = s1.compareTo(s2);
                    }
                }
                    // Double check
                else if (EcUtil.isInstanceOf(Types.Double_t, this.compareValue) && EcUtil.isInstanceOf(Types.Double_t, ecli.compareValue))
                {
                    iRet = ((Double)this.compareValue).compareTo((Double)ecli.compareValue);
                }
                    // Date check
                else if (EcUtil.isInstanceOf(Types.Date_t, this.compareValue) && EcUtil.isInstanceOf(Types.Date_t, ecli.compareValue))
                {
                    iRet = ((Date)this.compareValue).compareTo((Date)ecli.compareValue);
                }
            }
            else if (EcUtil.isInstanceOf(Types.String_t, obj))
            {
                // Against a plain String, the item's compare string is used whatever compareValue
                // holds: the selected columns for an int[], or toString otherwise.
                String s1 = getCompareString(this);
                if (s1 != null)
                {
                    iRet = s1.compareTo((String)obj);
                }
            }
            else if (EcUtil.isInstanceOf(Types.Double_t, obj))
            {
                // if compareValue is a Double
                if (EcUtil.isInstanceOf(Types.Double_t, this.compareValue))
                {
                    iRet = ((Double)this.compareValue).compareTo((Double)obj);
                }
            }
            else if (EcUtil.isInstanceOf(Types.Date_t, obj))
            {
                // if compareValue is a Date
                if (EcUtil.isInstanceOf(Types.Date_t, this.compareValue))
                {
                    iRet = ((Date)this.compareValue).compareTo((Date)obj);
                }
            }
            else
            {
                // Any argument type other than these four is rejected here instead of returning
                // -1.
                throw new IllegalArgumentException("Parameter is not an instance of EcListItem, String, Double, or Date");
            }

            return iRet;
        }

        /// <summary>
        /// Returns null for a null Vector; otherwise the array has one entry per element, aligned
        /// by position for restoreCheckStates.
        /// </summary>
        public static bool[] getCheckStates(Vector vEcListItems)
        {
            bool[] baRet = null;

            // swipe the items

            if (vEcListItems != null)
            {
                baRet = new bool[vEcListItems.size()];
                for (int i = 0; i < vEcListItems.size(); i++)
                {
                    Object ob = vEcListItems.elementAt(i);
                    // if EcListItem, set the checked state
                    if (EcUtil.isInstanceOf(EcListItem.type, ob))
                    {
                        baRet[i] = ((EcListItem)ob).bChecked;
                    }
                    else
                    {
                        // Elements that are not list items record false, so their slots stay
                        // aligned.
                        baRet[i] = false;
                    }
                }
            }

            return baRet;
        }

        public static void restoreCheckStates(Vector vEcListItems, bool[] aInitialCheckStates)
        {
            if ((vEcListItems != null) && (aInitialCheckStates != null))
            {
                // Only the overlap of the two lengths is restored; items beyond the shorter length
                // keep their current state.
                int len = com.almevan.compatibility.java.Math.min(vEcListItems.size(), EcUtil.arrayLength(aInitialCheckStates));
                for (int i = 0; i < len; i++)
                {
                    Object ob = vEcListItems.elementAt(i);
                    if (EcUtil.isInstanceOf(EcListItem.type, ob))
                    {
                        ((EcListItem)ob).bChecked = aInitialCheckStates[i];
                    }
                }
            }
        }

        //--------------------------------------------------
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
