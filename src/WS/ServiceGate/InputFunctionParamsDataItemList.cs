using System;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Represents a collection of <see cref="InputFunctionParamsDataItem"/>.
	/// </summary>
	public sealed class InputFunctionParamsDataItemList : ServiceGateList<InputFunctionParamsDataItem>
	{
		#region Methods for internal use only

		internal void Add(string name, object value, bool triggerEvents)
		{
			InputFunctionParamsDataItem dataItem = new InputFunctionParamsDataItem(name, value, triggerEvents);
			base.Add(dataItem);
		}

		#endregion Methods for internal use only


		#region Public methods

		/// <summary>
		/// Adds input item to collection.
		/// </summary>
		/// <param name="name">Name of input item.</param>
		/// <param name="value">Value of input item.</param>
		public void Add(string name, object value)
		{
			this.Add(name, value, false);
		}


		/// <summary>
		/// Searches for the data item that has the specified value of <see cref="InputFunctionParamsDataItem.Name"/> property
		/// and returns the zero-based index of the first occurrence within the collection.
		/// </summary>
		/// <param name="itemName">Name of argument to search.</param>
		/// <returns>The zero-based index of the first occurrence of item within the collection.</returns>
		public int IndexOf(string itemName)
		{
			foreach (InputFunctionParamsDataItem item in this)
			{
				// Names match case-insensitively under the invariant culture, so "Qty" finds
				// "QTY"; on duplicates the first wins.
				if (String.Equals(item.Name, itemName, StringComparison.InvariantCultureIgnoreCase)) return IndexOf(item);
			}
			return -1;
		}


		/// <summary>
		/// Determines whether the collection contains the item with the specified value of <see cref="InputFunctionParamsDataItem.Name"/> property.
		/// </summary>
		/// <param name="itemName">Name of item to search.</param>
		/// <returns>true if the collection contains item which <see cref="InputFunctionParamsDataItem.Name"/> 
		/// property value is equal to the specified value; otherwise false.</returns>
		public bool Contains(string itemName)
		{
			return this.IndexOf(itemName) > -1;
		}


		/// <summary>
		/// Returns data item with the specified name.
		/// </summary>
		/// <exception cref="ServiceGateException">Thrown when there is no data item with the given name.</exception>
		public InputFunctionParamsDataItem this[string itemName]
		{
			get
			{
				return GetItemOrThrowException(itemName);
			}
		}

		internal InputFunctionParamsDataItem GetItemOrThrowException(string itemName)
		{
			int index = IndexOf(itemName);
			if (index == -1) throw ThrowHelper.ItemNotInCollection("Data item", itemName);
			// The base integer indexer is used here, not the string indexer, so there is no
			// recursion.
			return this[index];
		}


		#endregion Public methods

	}	// class InputFunctionParamsDataItemList

}	// namespace Velmetia.WS.ServiceGate
