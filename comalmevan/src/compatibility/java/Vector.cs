namespace com.almevan.compatibility.java {
	using System.Collections.Generic;

	/// <summary>
	/// Java-style Vector over a List of objects. An index out of range throws as the List does.
	/// </summary>
	public class Vector {
		private List<object> items;

		public Vector() {
			items = new List<object>();
		}
		public Vector(int initialCapacity) {
			items = new List<object>(initialCapacity);
		}
		public void addElement(object obj) {
			items.Add(obj);
		}
		public object elementAt(int index) {
			return items[index];
		}
		public void setElementAt(object obj, int index) {
			items[index] = obj;
		}
		public void insertElementAt(object obj, int index) {
			items.Insert(index, obj);
		}
		public void removeElementAt(int index) {
			items.RemoveAt(index);
		}
		/// <summary>
		/// Removes the first element equal to obj; false when there is none.
		/// </summary>
		public bool removeElement(object obj) {
			return items.Remove(obj);
		}
		public void removeAllElements() {
			items.Clear();
		}
		public bool contains(object obj) {
			return items.Contains(obj);
		}
		public int size() {
			return items.Count;
		}
	}
}
