/*
 * Adapts a Dictionary to a Java-style Hashtable API where null keys are ignored: put drops them,
 * while get, remove and containsKey answer null or false. keys and elements expose the
 * dictionary's key and value enumerators through the Enumeration wrapper.
 */
namespace com.almevan.compatibility.java {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class Hashtable : Dictionary<object, object> {
		public Hashtable() : base() {}
		public Hashtable(int initialCapacity) : base(initialCapacity) {}
		public Enumeration keys() {
			return new IEnumeratorWrapper(Keys.GetEnumerator());
		}
		public Enumeration elements() {
			return new IEnumeratorWrapper(Values.GetEnumerator());
		}
		public void clear() {
			Clear();
		}
		public bool isEmpty() {
			return Count == 0;
		}
		public bool contains(object value) {
			return value != null && ContainsValue(value);
		}
		public bool containsKey(object key) {
			return key != null && ContainsKey(key);
		}
		public object get(object key) {
			object ret = null;
			try {
				// A key that is absent yields null instead of the dictionary's
				// KeyNotFoundException, so a missing key and a stored null value look the same.
				ret = key == null ? null : this[key];
			} catch(KeyNotFoundException) {
				ret = null;
			} catch(System.Exception e) {
				e.printStackTrace();
				ret = null;
			}
			return ret;
		}
		public void put(object key, object value) {
			if(key != null) {
				this[key] = value;
			}
		}
		/// <summary>
		/// Returns the value that was removed, or null when the key is null or absent.
		/// </summary>
		public object remove(object key) {
			object ret = null;
			if(key != null && ContainsKey(key)) {
				ret = this[key];
				Remove(key);
			}
			return ret;
		}
		public int size() {
			return Count;
		}

		private class IEnumeratorWrapper : Enumeration {
			private IEnumerator enumerator;
			internal IEnumeratorWrapper(IEnumerator _enumerator) {
				this.enumerator = _enumerator;
			}
			/// <summary>
			/// Each call advances the enumerator through MoveNext, so callers must call this
			/// exactly once before each nextElement; calling it twice skips an element.
			/// </summary>
			public bool hasMoreElements() {
				bool result = false;
				if(enumerator != null) {
					result = enumerator.MoveNext();
				}
				return result;
			}
			public object nextElement() {
				object result = null;
				if(enumerator != null) {
					result = enumerator.Current;
				}
				return result;
			}
		}
	}
}
