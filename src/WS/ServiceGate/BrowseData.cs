using System;
using System.Data;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// For data displayed in <see cref="BrowseResponse"/>.
	/// </summary>
	/// <seealso cref="BrowseResponse.Data"/>
	public class BrowseData
	{
		internal const string ClassElementName = "data";

		/// <summary>
		/// Shared by every write: columns are mapped as attributes.
		/// </summary>
		internal static DatastoreWriterSettings DsWriterSettings = new DatastoreWriterSettings(ColumnMappingType.Attribute, true);

        /// <summary>
        /// The data table with browse data.
        /// </summary>
        public DataTable MainTable
        {
            get { return _MainTable; }
            set { _MainTable = value; }
        }
        /// <summary>
        /// Main data table. They are the primary result of the browse query. 
        /// </summary>
        /// <seealso cref="MainTable"/>
        private DataTable _MainTable = null;

        internal void Write(XmlWriter writer) 
		{
			writer.WriteStartElement(ClassElementName);	// lower
			this._WriteMainTable(writer);
			writer.WriteEndElement(); // lower
        }
		private void _WriteMainTable(XmlWriter writer) 
		{
            // A new writer is made for each write, all with the shared settings.
            DatastoreWriter<System.Data.DataTable> dsw = new DatastoreWriter<DataTable>(DsWriterSettings);
			dsw.WriteDatastore(writer, this.MainTable);
        }


		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseData() { }

		internal BrowseData(XmlReader reader)
		{
			// BrowseResponse::BrowseData::ctor
			XmlReadingSupport.CheckElement(reader, BrowseData.ClassElementName);

			// The data element must have a child; an empty data element throws.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// <Datastore>
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "Datastore":
							DatastoreReader<DataTable> dsr = new DatastoreReader<DataTable>();
							// A later Datastore element replaces the table read from an earlier
							// one.
							this.MainTable = dsr.ReadDatastore(reader);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, "Datastore");
							break;
					}
				}
				reader.ReadEndElement();
			}
			else
			{
				throw new ServiceGateException("Child elements expected.");
			}
		}
	}
}
