using System;
using System.Xml;
using System.Linq.Expressions;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>InputFunctionParamsRow</b> represents a container in an XML document containing a collection 
	/// of <see cref="InputFunctionParamsDataItemList Items">input function params data items</see>. It is used in <see cref="InputFunctionParams">input function params</see>.
	/// </summary>
	public sealed class InputFunctionParamsRow
	{
		/// <summary>
		/// The value of this constant is '<c>row</c>'.
		/// </summary>
		internal const string ClassElementName = "row";

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParamsRow" /> class.
		/// </summary>
		public InputFunctionParamsRow()
		{
		}

		private InputFunctionParamsDataItemList _Items = new InputFunctionParamsDataItemList();
		/// <summary>
		/// Gets / sets a list containing individual input function params data items.
		/// </summary>
		/// <value>A <see cref="InputFunctionParamsDataItemList"/> object.</value>
		public InputFunctionParamsDataItemList Items 
		{ 
			get { return _Items; } 
			set { _Items = value; }
		}

		/// <summary>
		/// Gets / sets an <see cref="InputFunctionParamsDataItem">input function params data item</see> of the current <see cref="InputFunctionParamsRow">input function params row</see>
		/// by its name.
		/// </summary>
		/// <value>A <see cref="InputFunctionParamsDataItem">input function params data item</see> of the current <see cref="InputFunctionParamsRow">input function params row</see>.</value>
		public InputFunctionParamsDataItem this[string itemName]
		{ 
			// A missing name throws rather than returning null.
			get { return Items.GetItemOrThrowException(itemName); }
		}

		/// <summary>
		/// Sets an <see cref="InputFunctionParamsDataItem">input function params data item</see> to the <see cref="InputFunctionParamsRow">input function params row</see>.
		/// When an <see cref="InputFunctionParamsDataItem">input function params data item</see> with the same <c>name</c> already exists within the collection,
		/// it is overwritten, otherwise a new item is added to the collection.
		/// </summary>
		/// <param name="name">Then name of the <see cref="InputFunctionParamsDataItem">input function params data item</see> to set.</param>
		/// <param name="value">The value of the new <see cref="InputFunctionParamsDataItem">input function params data item</see>.</param>
		/// <param name="triggerEvents">A flag whether to trigger events for the <see cref="InputFunctionParamsDataItem">input function params data item</see>.</param>
		public void SetItem(string name, object value, bool triggerEvents)
		{
			// An existing item keeps its position, and only its value and TriggerEvents change.
			// Setting the same name twice therefore never creates a duplicate.
			int index = Items.IndexOf(name);
			if (index == -1) Items.Add(name, value, triggerEvents);
			else
			{
				InputFunctionParamsDataItem item = Items[index];
				item.Value = value;
				item.TriggerEvents = triggerEvents;
			}
		}

		/// <summary>
		/// Sets an <see cref="InputFunctionParamsDataItem">input function params data item</see> to the <see cref="InputFunctionParamsRow">input function params row</see>.
		/// When an <see cref="InputFunctionParamsDataItem">input function params data item</see> with the same <c>name</c> already exists within the collection,
		/// it is overwritten, otherwise a new item is added to the collection.
		/// </summary>
		/// <param name="name">Then name of the <see cref="InputFunctionParamsDataItem">input function params data item</see> to set.</param>
		/// <param name="value">The value of the new <see cref="InputFunctionParamsDataItem">input function params data item</see>.</param>
		public void SetItem(string name, object value)
		{
			// This always passes false, so overwriting an existing item also clears its
			// TriggerEvents flag.
			SetItem(name, value, false);
		}

		/// <summary>
		/// Gets an item from the row.
		/// </summary>
		/// <param name="name">The name of the item to get.</param>
		/// <returns>The value of the item.</returns>
		public object GetItem(string name)
		{
			int index = Items.IndexOf(name);
			// ItemNotInCollection builds the exception, and this method throws it.
			if (index == -1) throw ThrowHelper.ItemNotInCollection("Item", name);
			return Items[index].Value;
		}
		internal T GetItem<T>(string name)
		{
			return default(T);
		}

		/// <summary>
		/// Writes this <b>InputFunctionParamsRow</b> instance to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the function params data are to be serialized.</param>
		internal void Write(XmlWriter writer)
		{
			// A row without items still writes an empty row element.
			writer.WriteStartElement(ClassElementName);
			foreach (var item in Items) item.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParamsRow" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the data.</param>
		internal InputFunctionParamsRow(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// Every child element is read as a data item without a name check. Duplicate
					// item names from the XML are added as they are, bypassing SetItem's
					// overwrite.
					Items.Add(new InputFunctionParamsDataItem(reader));
				}

				reader.ReadEndElement();
			}
		}
	}
}
