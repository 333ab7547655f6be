using System.Data;
using System.Xml;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionStoredProcedureResult</b> represents a single results of a stored procedure execution.
	/// </summary>
	public sealed class FunctionStoredProcedureResultItem : IXmlEntity
	{
		/// <summary>
		/// The element name of the stored procedure result item element inside the document.
		/// </summary>
		internal const string ClassElementName = "item";

		private DataRecord _Record;
		/// <summary>
		/// May contain a record (used when stored procedure itself is replying using a resulted record).
		/// </summary>
		public DataRecord Record
		{
			get { return _Record; }
			set { _Record = value; }
		}

		private DatastoreList<DataTable> _Tables;
		/// <summary>
		/// <c>(Optional)</c> The result values.
		/// </summary>
		/// <value>A <see cref="DatastoreList"/> object.</value>
		public DatastoreList<DataTable> Tables
		{
			get { return _Tables; }
			set { _Tables = value; }
		}

		/// <summary>
		/// Gets the name of the XML element that represents the current class in the serialized XML.
		/// </summary>
		/// <returns></returns>
		public string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary>
		/// Serializes the current instance of <see cref="FunctionStoredProcedureResultItem">stored procedure result item</see> to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the stored procedure result item are to be serialized.</param>
		public void Write(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			// Record and Tables are both optional. An empty Tables list is left out, so it reads
			// back as null.
			if (Record != null) Record.Write(writer);
			if (Tables != null && Tables.Count > 0)
			{
				Tables.Write(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes the state of the current instance of <see cref="FunctionStoredProcedureResultItem">stored procedure result item</see> 
		/// from the specified <see cref="XmlReader">XML reader</see>.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the stored procedure result item</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case "RECORD":
							// Either child element may repeat, and a later one replaces the
							// earlier value.
							Record = new DataRecord(reader);
							break;

						case "Datastores":
							Tables = new DatastoreList<DataTable>();
							Tables.Read(reader);
							break;

						default:
							// RECORD and Datastores are the only accepted children.
							ThrowHelper.UnexpectedElement(reader, "RECORD", "Datastores");
							break;
					}
				}

				reader.ReadEndElement();
			}
		}
	}
}
