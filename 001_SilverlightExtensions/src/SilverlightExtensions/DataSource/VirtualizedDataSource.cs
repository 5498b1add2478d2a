/*
 * Copies a list of T once into an array of DataItem wrappers, each tagged with its position, and
 * serves them through the non-generic IList. The indexer hands out the wrappers, and IndexOf reads
 * the position a wrapper carries instead of searching. The constructor fixes the array and Count,
 * so later changes to the source list are not seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace RalteNia.SilverlightExtensions.DataSource
{
    public class VirtualizedDataSource<T> : IList
    {
        /// <summary>
        /// Holds one wrapper per source item, in source order, so DataArray[i].Index equals i.
        /// </summary>
        private DataItem<T>[] DataArray { get; set; }

        public VirtualizedDataSource(IList<T> data)
        {
            // Count is set once here and equals the array length; it is not recomputed from the
            // source.
            Count = data.Count;

            IList<DataItem<T>> dataItems = new List<DataItem<T>>();

            for (int i = 0; i < data.Count; i++)
            {
                // For data ["a", "b", "c"], position 1 becomes DataItem(1, "b").
                dataItems.Add(new DataItem<T>(i, data[i]));
            }

            DataArray  = dataItems.ToArray();
        }

        public int Count { get; private set; }

        public int IndexOf(object value)
        {
            // A null value is reported as not found, following the IList convention.
            if (value==null)
            {
                return -1;
            }

            // Reads the stored Index rather than scanning, so the value must be a DataItem<T>; any
            // other type makes the cast throw.
            DataItem<T> dataItem = (DataItem<T>)value;
            return dataItem.Index;
        }

        public object this[int index]
        {
            get 
            {
                // Returns the wrapper rather than the bare T, so IndexOf can recover the position
                // from what the indexer gave out; an out-of-range index throws from the array.
                return DataArray[index]; 
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public int Add(object value)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(object value)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotImplementedException();
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public bool IsFixedSize
        {
            get { throw new NotImplementedException(); }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public void Remove(object value)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        public IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Pairs a source item with its position in the list it was copied from.
    /// </summary>
    public class DataItem<T>
    {
        public DataItem(int index, T data)
        {
            Index = index;
            Data = data;
        }
        
        public int Index { get; private set; }

        public T Data { get; private set; }
    }
}
