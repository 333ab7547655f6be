using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// List of items of type [T].
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class ServiceGateList<T> :
        IEnumerable<T>,
        IList,
        ICollection,
        IList<T>
    {
        /// <summary>
        /// Internal list.
        /// </summary>
        private List<T> _List;

        /// <summary>
        /// Current data.
        /// If the list contains invalid data, it can be edited within this list. 
        /// </summary>
        internal List<T> Data { get { return _List; } }

        /// <summary>
        /// Returns element at given index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException. The setter does no
            // null check.
            get { return _List[index]; }
            set { _List[index] = value; }
        }

        /// <summary>
        /// Initializes a new instance with empty list.
        /// </summary>
        public ServiceGateList()
        {
            _List = new List<T>();
        }

        /// <summary>
        /// Initializes a new instance with one item in list. 
        /// </summary>
        /// <param name="item"></param>
        public ServiceGateList(T item)
            :this()
        {
            // Goes through Add, so a null item throws.
            Add(item);
        }

        /// <summary>
        /// Initializes a new instance with given collection.
        /// </summary>
        /// <param name="collection"></param>
        public ServiceGateList(IEnumerable<T> collection)
        {
            // Copies the collection's items without checking them for null.
            _List = new List<T>(collection);
        }

        /// <summary>
        /// Count of items in list.
        /// </summary>
        public int Count
        {
            get { return _List.Count; }
        }

        /// <summary>
        /// Adds <paramref name="item"/> to this instance.
        /// </summary>
        /// <param name="item"></param>
        public virtual void Add(T item)
        {
            // Only this member rejects null. AddRange, Insert, the indexers and IList.Add pass
            // items straight to the inner list.
            if (item == null) throw new ArgumentNullException("item");
            _List.Add(item);
        }

        /// <summary>
        /// Adds all items from given collection to this instance.
        /// </summary>
        /// <param name="collection"></param>
        public virtual void AddRange(IEnumerable<T> collection)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            _List.AddRange(collection);
        }

        /// <summary>
        /// Removes item from list.
        /// </summary>
        /// <param name="item"></param>
        public virtual bool Remove(T item)
        {
            return _List.Remove(item);
        }

        /// <summary>
        /// Removes item with given index from list.
        /// </summary>
        /// <param name="index"></param>
        public virtual void RemoveAt(int index)
        {
            _List.RemoveAt(index);
        }

        /// <summary>
        /// Returns <c>true</c> if the list contains given item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Contains(T item)
        {
            return _List.Contains(item);
        }

        /// <summary>
        /// Removes all items from list.
        /// </summary>
        public virtual void Clear()
        {
            _List.Clear();
        }

        /// <summary>
        /// Reverses the list.
        /// </summary>
        public void Reverse()
        {
            _List.Reverse();
        }

        /// <summary>
        /// Reverses <paramref name="count"/> of items at <paramref name="index"/>.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public void Reverse(int index, int count)
        {
            _List.Reverse(index, count);
        }

        /// <summary>
        /// Returns index at which given item was found. 
        /// Returns -1 if item was not found.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual int IndexOf(T item)
        {
            return _List.IndexOf(item);
        }

        /// <summary>
        /// Returns all items in list as comma separated list.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // IndexList.Write depends on this comma format.
            return ToString(",");
        }

        /// <summary>
        /// Returns all items in list as comma seperated list.
        /// </summary>
        /// <returns></returns>
        public string ToString(string separator)
        {
            var sb = new StringBuilder();

            for(int i = 0; i < _List.Count; i++)
            {
                // A null item adds empty text, so [1, null, 3] gives "1,,3".
                sb.Append(_List[i]?.ToString());
                // Separators go only between items: [1, 2, 3] gives "1,2,3", and an empty list
                // gives "".
                if (i < _List.Count - 1)
                    sb.Append(separator);
            }

            return sb.ToString();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Changing the list during a foreach makes the enumerator throw
            // InvalidOperationException.
            return _List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        public void Insert(int index, T item)
        {
            // Not virtual and not null-checked; overrides of Add do not apply here.
            _List.Insert(index, item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _List.CopyTo(array, arrayIndex);
        }

        public static bool IsNullOrEmpty(ServiceGateList<T> list)
        {
            // Static so it can be called on a null list.
            return list == null || list.Count == 0;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #region Explicit Interface Implementation
        // 1. IList

        int IList.Add(object item)
        {
            _VerifyValueType(item);
            // Writes to the inner list directly, so an override of Add is bypassed.
            _List.Add((T)item);
            // The appended item is last, so its index is Count - 1.
            return this.Count - 1;
        }

        void IList.Clear()
        {
            // Routed through the virtual Clear, so overrides apply here.
            this.Clear();
        }

        bool IList.Contains(object item)
        {
            // An object of the wrong type gives false instead of failing the cast.
            return _IsCompatibleObject(item) && Contains((T)item);
        }

        int IList.IndexOf(object item)
        {
            if (_IsCompatibleObject(item))
            {
                return IndexOf((T)item);
            }
            return -1;
        }

        void IList.Insert(int index, object item)
        {
            _VerifyValueType(item);
            Insert(index, (T)item);
        }

        bool IList.IsFixedSize { get { return false; } }

        bool IList.IsReadOnly { get { return false; } }

        void IList.Remove(object item)
        {
            // Removing an object of the wrong type is silently ignored.
            if (_IsCompatibleObject(item))
            {
                Remove((T)item);
            }
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // The type is checked before the cast, so a wrong type gives ArgumentException
                // rather than InvalidCastException.
                _VerifyValueType(value);
                this[index] = (T)value;
            }
        }

        // 2. ICollection

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_List).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get
            {
                return this.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                // The list does no synchronisation of its own.
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Nullable types count as value types here, so null is rejected for a list of int? as
        /// well.
        /// </summary>
        private static bool _IsCompatibleObject(object value)
        {
            // Non-null values are fine.  Only accept nulls if T is not a value type.
            if (!((value is T) || (value == null && !typeof(T).IsValueType)))
            {
                return false;
            }
            return true;
        }

        private static void _VerifyValueType(object value)
        {
            if (!_IsCompatibleObject(value))
            {
                throw new ArgumentException(String.Format("{0} is wrown value data type. Expected {1}.", value != null ? (object)value.GetType() : "null", typeof(T)), "value");
            }
        }

        #endregion
    }

    /// <summary>
    /// Can be used instead of <see cref="ServiceGateList{T}"/>.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReadOnlyList<T> :
        IEnumerable<T>
    {
        /// <summary>
        /// Internal list.
        /// </summary>        
        private List<T> _List;

        /// <summary>
        /// Returns element at given index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get { return _List[index]; }
            // Only code in this assembly can replace items.
            internal set { _List[index] = value; }
        }

        /// <summary>
        /// Instances are created and filled only inside this assembly; outside callers can read
        /// them.
        /// </summary>
        internal ReadOnlyList()
        {
            _List = new List<T>();
        }

        internal ReadOnlyList(T item)
            :this()
        {
            Add(item);
        }

        /// <summary>
        /// Count of items in list.
        /// </summary>
        public int Count
        {
            get { return _List.Count; }
        }
    
        /// <summary>
        /// Adds <paramref name="item"/> to this instance.
        /// </summary>
        /// <param name="item"></param>
        internal virtual void Add(T item)
        {
            // Unlike ServiceGateList.Add, this accepts null.
            _List.Add(item);
        }

        /// <summary>
        /// Adds all items from given collection to this instance.
        /// </summary>
        /// <param name="collection"></param>
        internal virtual void AddRange(IEnumerable<T> collection)
        {
            _List.AddRange(collection);
        }

        /// <summary>
        /// Removes item from list.
        /// </summary>
        /// <param name="item"></param>
        internal virtual bool Remove(T item)
        {
            return _List.Remove(item);
        }

        /// <summary>
        /// Removes item with given index from list.
        /// </summary>
        /// <param name="index"></param>
        internal virtual void RemoveAt(int index)
        {
            _List.RemoveAt(index);
        }

        /// <summary>
        /// Returns <c>true</c> if the list contains given item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Contains(T item)
        {
            return _List.Contains(item);
        }

        /// <summary>
        /// Removes all items from list.
        /// </summary>
        internal virtual void Clear()
        {
            _List.Clear();
        }

        /// <summary>
        /// Returns index at which given item was found. 
        /// Returns -1 if item was not found.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual int IndexOf(T item)
        {
            return _List.IndexOf(item);
        }
        
        /// <summary>
        /// Returns all items in list as comma separated list.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(",");
        }
        
        /// <summary>
        /// Returns all items in list as comma seperated list.
        /// </summary>
        /// <returns></returns>
        public string ToString(string separator)
        {
            var sb = new StringBuilder();

            for(int i = 0; i < _List.Count; i++)
            {
                sb.Append(_List[i]?.ToString());
                if (i < _List.Count - 1)
                    sb.Append(separator);
            }

            return sb.ToString();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _List.GetEnumerator();
        }
    }
}
