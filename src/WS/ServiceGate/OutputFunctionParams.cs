using System.Data;
using System.Xml;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>OutputFunctionParams</b> represents a collection of values of type <see cref="DataTable">datastore</see> available in the output for a function.
	/// </summary>
	public sealed class OutputFunctionParams
	{
		/// <summary>
		/// The element name of the function params element inside the document.
		/// </summary>
		internal const string ClassElementName = "OUTPUTPARAMS";

		private DataTable _Table;
		/// <summary>
		/// The datastore which is sent to the server / obtained from the server.
		/// </summary>
		public DataTable Table { get { return _Table; } set { _Table = value; } }

		internal OutputFunctionParams(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			// With no child element Table stays null.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// Only Datastore children are accepted, and a repeated one replaces the
					// earlier table.
					if (reader.Name == "Datastore")
					{
						DatastoreReader<DataTable> datastoreReader = new DatastoreReader<DataTable>();
						Table = datastoreReader.ReadDatastore(reader);
					}
					else
					{
						ThrowHelper.UnexpectedElement(reader, "Datastore");
					}
				}

				reader.ReadEndElement();
			}

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputFunctionParams" /> class.
		/// </summary>
		public OutputFunctionParams()
		{
		}

		/// <summary>
		/// Serializes the current <see cref="OutputFunctionParams" /> instance to an <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to write to.</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(OutputFunctionParams.ClassElementName);
			DatastoreWriter<DataTable> dsWriter = new DatastoreWriter<DataTable>(true);
			// Table is passed on as it is, whether or not it has been set, and the OUTPUTPARAMS
			// element is always written.
			dsWriter.WriteDatastore(writer, Table);
			writer.WriteEndElement();
		}
	}
}
