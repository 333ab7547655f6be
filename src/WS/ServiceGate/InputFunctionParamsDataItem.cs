using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Represents single serialized data item for input function params.
	/// </summary>
	public sealed class InputFunctionParamsDataItem
	{
		private bool _TriggerEvents;
		private object _Value;
		private string _Name;


		/// <summary>
		/// Gets or sets an option indicating whether to trigger events during the assignment of a value.
		/// </summary>
		public bool TriggerEvents
		{
			get
			{
				return this._TriggerEvents;
			}
			set
			{
				this._TriggerEvents = value;
			}
		}


		/// <summary>
		/// Gets or sets a value of input item.
		/// </summary>
		public object Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				this._Value = value;
			}
		}


		/// <summary>
		/// Gets or sets the item's name.
		/// </summary>
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}


		/// <summary>
		/// Creates a blank instance of <see cref="InputFunctionParamsDataItem"/>.
		/// </summary>
		public InputFunctionParamsDataItem()
		{
		}


		/// <summary>
		/// Creates new instance of <see cref="InputFunctionParamsDataItem"/> with the specified name and value.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public InputFunctionParamsDataItem(string name, object value) : this(name, value, false)
		{
		}


		/// <summary>
		/// Creates new instance of <see cref="InputFunctionParamsDataItem"/> with the specified name and value.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		/// <param name="triggerEvents">Indicates whether to trigger events.</param>
		public InputFunctionParamsDataItem(string name, object value, bool triggerEvents)
		{
			this.Name = name;
			this.Value = value;
			this.TriggerEvents = triggerEvents;
		}



		#region Reading and Writing

		internal void Write(XmlWriter writer)
		{
			// The item name becomes the element name, so it must be a valid XML name.
			writer.WriteStartElement(this.Name);
			// triggerEvents is written only when true; the reader defaults a missing attribute to
			// false, so the round trip keeps the value.
			if (this.TriggerEvents) writer.WriteAttributeString("triggerEvents", XmlGateConvert.FromBoolean(this.TriggerEvents));
			ServiceGateWriter.WriteTextOrRecord(writer, this.Value);
			writer.WriteEndElement();
		}


		/// <summary>
		/// Creates new instance of <see cref="InputFunctionParamsDataItem"/> from the specified element.
		/// </summary>
		/// <param name="reader">Xml source positioned on the element whose name is the item's name.</param>
		internal InputFunctionParamsDataItem(XmlReader reader)
		{
			XmlReadingSupport.CheckNodeType(reader, XmlNodeType.Element);
			this.Name = reader.Name;
			this.TriggerEvents = XmlGateConvert.ToBoolean(reader.GetAttribute("triggerEvents"), false);
			// An element with no text or record content yields DBNull.Value rather than null.
			this.Value = XmlReadingSupport.ReadTextOrRecord(reader, DBNull.Value);
		}

		#endregion Reading and Writing

	}	// class InputFunctionParamsDataItem

}	// namespace Velmetia.WS.ServiceGate
