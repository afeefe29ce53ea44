using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace Ellalin.Metrology.Controls.Annotations
{
	/// <summary>
	/// Provides a base collection class that can notify the owner of changes.
	/// </summary>
	[Serializable]
	public class RasterList<T> : IList<T>{

		#region Constructors

		/// <summary>
		/// Creates a new instance of the RasterList class.
		/// </summary>
		public RasterList()
		{
			list = new List<T>();
		}

		#endregion

		#region IList<T> Members

		/// <summary>
		/// Indexer. Sets and gets the item at a specific position in the collection.
		/// </summary>
		public virtual T this[int index]
		{
			get{
				return list[index];
			}
			set{
				// Replacing an item through the indexer raises neither ItemAdded nor ItemRemoved.
				list[index] = value;
			}
		}

		/// <summary>
		/// Inserts an item to the collection at a specific position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public virtual void Insert(int index, T item)
		{
			// An index beyond Count is ignored without an exception and raises no event; Count
			// itself appends.
			if(index <= list.Count){
				list.Insert(index, item);
				OnItemAdded(this, new RasterCollectionEventArgs(item));
			}
		}

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item"></param>
		public virtual void Add(T item)
		{
			this.Insert(list.Count, item);
		}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="item"></param>
		public virtual bool Remove(T item)
		{
			bool bRemoved = list.Remove(item);
			if(bRemoved){
				OnItemRemoved(this, new RasterCollectionEventArgs(item));
			}
			return bRemoved;
		}

		/// <summary>
		/// Removes an item from a specific position in the collection.
		/// </summary>
		/// <param name="index"></param>
		public virtual void RemoveAt(int index)
		{
			// Negative indexes reach the list and throw there.
			if(index < list.Count){
				T item = list[index];
				list.RemoveAt(index);
				OnItemRemoved(this, new RasterCollectionEventArgs(item));
			}
		}
        /// <summary>
		/// Removes all item from the collection.
		/// </summary>
		public virtual void Clear()
		{
			// Items are removed one at a time so that every item raises ItemRemoved.
			while(list.Count > 0){
				Remove(list[0]);
			}
		}

		/// <summary>
		/// Determines the index of an item in the collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public virtual int IndexOf(T item)
		{
			return list.IndexOf(item);
		}

		/// <summary>
		/// Determines whether the collection contains a specific item.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public virtual bool Contains(T item)
		{
			return list.Contains(item);
		}

		/// <summary>
		/// Copies the array to the collection.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="arrayIndex"></param>
		public virtual void CopyTo(T[] array, int arrayIndex)
		{
			list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Adjusts the z-index of an item in the collection to place it at the back.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="last">Set if you need to be sure that the last item of the collection is movied to back.</param>
		public virtual void SendToBack(T item, bool last)
		{
			int index = list.IndexOf(item);
			if(index >= 0){
				// Z-order moves raise no add or remove events. Example: the item at index 3 moves
				// to index 2 without last, or to 0 with last.
				list.RemoveAt(index);
				if(last){
					index = 0;
				} else if(index > 0){
					index --;
				}
				list.Insert(index, item);
			}
		}

		/// <summary>
		/// Adjusts the z-index of an item in the collection to place it at the front.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="first">Set if you need to be sure that the first item of the collection is movied to front.</param>
		public virtual void BringToFront(T item, bool first)
		{
			int index = list.IndexOf(item);
			if(index >= 0){
				list.RemoveAt(index);
				if(first){
					// After removal, Count is the end position. Example: in 5 items, index 1 moves
					// to 2, or to 4 with first.
					index = list.Count;
				} else if(index < list.Count){
					index ++;
				}
				list.Insert(index, item);
			}
		}

		#endregion
		#region Public events

		/// <summary>
		/// Occurs after an item has been added to the collection.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<RasterCollectionEventArgs> ItemAdded;
		internal virtual void OnItemAdded(object sender, RasterCollectionEventArgs e)
		{
			if(ItemAdded != null){
				ItemAdded(sender, e);
			}
		}

		/// <summary>
		/// Occurs after an item has been removed from the collection.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<RasterCollectionEventArgs> ItemRemoved;
		internal virtual void OnItemRemoved(object sender, RasterCollectionEventArgs e)
		{
			if(ItemRemoved != null){
				ItemRemoved(sender, e);
			}
		}

		#endregion
		#region Private fields

		private List<T> list;

		#endregion

		#region ICollection<T> Members

		public virtual int Count
		{
			get { return list.Count; }
		}

		public virtual bool IsReadOnly
		{
			get { return ((ICollection<T>)list).IsReadOnly; }
		}

		#endregion

		#region IEnumerable<T> Members

		public virtual IEnumerator<T> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Provides a collection for AnnControlPoint items.
	/// </summary>
	public class AnnControlPointCollection : RasterList<AnnControlPoint>
	{
		#region Constructors

		/// <summary>
		/// Creates an instance of the AnnControlPointCollection class.
		/// </summary>
		public AnnControlPointCollection()
		{
		}
		#endregion
	}
}
