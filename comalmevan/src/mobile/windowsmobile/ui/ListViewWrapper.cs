/*
 * Adapts a ListView to IAssociatedObjectList, so items can be added, replaced and looked up by
 * index. A ListViewItem passed in is stored as is. Any other object becomes a new item whose text
 * comes from JavaObjectExtensions.toString, with the object itself kept in Tag. getObject returns
 * that Tag.
 */
using System;
using com.almevan.compatibility.java;
using System.Windows.Forms;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class ListViewWrapper : IAssociatedObjectList, IWrapper
    {
        /*
         * Fields
         */
        private ListView listView;

        /*
         * Constructors
         */
        public ListViewWrapper()
        {
        }

        public ListViewWrapper(ListView _listView)
        {
            this.listView = _listView;
        }

        /*
         * IAssociatedObjectList overrides
         */
        public int append(object obj)
        {
            // The returned index is the item's position after adding; -1 is returned only if no
            // item came back.
            ListViewItem lvi = null;
            if (obj is ListViewItem)
            {
                lvi = listView.Items.Add((ListViewItem)obj);
            }
            else {
                lvi = listView.Items.Add(new ListViewItem(JavaObjectExtensions.toString(obj)));
                lvi.Tag = obj;
            }

            if (lvi != null)
            {
                return lvi.Index;
            }
            return -1;

        }

        /// <summary>
        /// Unlike append, this returns nothing, so callers already know the position from index.
        /// </summary>
        public void insert(int index, object obj)
        {
            ListViewItem lvi = null;
            if (obj is ListViewItem)
            {
                lvi = listView.Items.Insert(index, (ListViewItem)obj);
            }
            else {
                lvi = listView.Items.Insert(index, new ListViewItem(JavaObjectExtensions.toString(obj)));
                lvi.Tag = obj;
            }
        }

        public void set(int index, object obj)
        {
            if (obj is ListViewItem)
            {
                listView.Items[index] = (ListViewItem)obj;
            }
            else {
                ListViewItem lvi = new ListViewItem(JavaObjectExtensions.toString(obj));
                // Tag is set after the replacement, on the same new item now stored at index.
                lvi = listView.Items[index] = lvi;
                lvi.Tag = obj;
            }
        }

        public object getObject(int index)
        {
            // For a ListViewItem that was passed in directly, this returns that item's own Tag,
            // which may be null.
            return listView.Items[index].Tag;
        }

        public int size()
        {
            return listView.Items.Count;
        }

        /*
         * IWrapper overrides
         */
        public object getWrappedObject()
        {
            return listView;
        }

        public void setWrappedObject(object objectToWrap)
        {
            // A null argument also fails this type test and throws.
            if (!(objectToWrap is ListView))
            {
                throw new IllegalArgumentException("objectToWrap argument is not a ListView");
            }
            this.listView = (ListView)objectToWrap;
        }

    }
}
