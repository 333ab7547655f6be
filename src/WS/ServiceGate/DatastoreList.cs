using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class represents list of datastores specified by type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">Type must be a <see cref="DataTable"/> with a parameterless constructor.</typeparam>
    public sealed class DatastoreList<T> :
        ServiceGateList<T>, IXmlEntity
        where T : DataTable, new()
    {

        #region IXmlEntity Members

        /// <summary>
        /// Gets class element name.
        /// </summary>
        /// <returns>Class element name.</returns>
        public string GetClassElementName()
        {
            return DatastoreHelper.DatastoresClassElementName;
        }

        /// <summary>
        /// Writes data of current entity.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        public void Write(XmlWriter writer)
        {
            // Lists are written with attribute mapping plus a definition, unlike
            // DatastoreWriter(bool), which uses element mapping.
            DatastoreWriter<T> datastoreWriter = new DatastoreWriter<T>(_DefaultWriterSettings);
            datastoreWriter.WriteDatastores(writer, this);
        }


        /// <summary>
        /// Reads data of the current entity.
        /// </summary>
        /// <param name="reader">Xml reader</param>
        public void Read(XmlReader reader)
        {
            DatastoreReader<T> datastoreReader = new DatastoreReader<T>();
            // Read appends to the current contents and does not clear the list first.
            datastoreReader.ReadData(reader, this);
        }

        #endregion IXmlEntity Members

        #region Public methods

        /// <summary>
        /// Gets index of table according to the specified table name.
        /// </summary>
        /// <param name="tableName">Table name.</param>
        /// <returns>Index of specified table.</returns>
        public int IndexOf(string tableName)
        {
            foreach (T table in this)
            {
                // Table names match case-insensitively, and the first match wins.
                if (String.Equals(table.TableName, tableName, StringComparison.InvariantCultureIgnoreCase)) return IndexOf(table);
            }
            return -1;
        }


        /// <summary>
        /// Searches for the <typeparamref name="T"/> that matches the conditions defined for the specified table name,
        /// and returns <c>TRUE</c> if a corresponding datastore is found.
        /// </summary>
        /// <param name="tableName">Table name.</param>
        /// <returns>Returns result of searching.</returns>
        public bool Contains(string tableName)
        {
            int index = this.IndexOf(tableName);
            return index > -1;
        }


        internal T GetItemOrThrowException(string tableName)
        {
            int index = IndexOf(tableName);
            if (index == -1) throw ThrowHelper.ItemNotInCollection("Table", tableName);
            // The integer indexer is used, not the string one, so there is no recursion.
            return this[index];
        }


        /// <summary>
        /// Returns datastore with the specified table name.
        /// </summary>
        /// <exception cref="ServiceGateException">Thrown when there is no datastore with the given name.</exception>
        public T this[string tableName]
        {
            get
            {
                return GetItemOrThrowException(tableName);
            }
        }


        #endregion Public methods


        /// <summary>
        /// Implicitly converts DatastoreList to System.Collections.Generic.List
        /// </summary>
        public static implicit operator List<T>(DatastoreList<T> x)
        {
            // The operator copies the list; later changes to either list do not affect the other.
            return new List<T>(x);
        }

        private static readonly DatastoreWriterSettings _DefaultWriterSettings = new DatastoreWriterSettings(ColumnMappingType.Attribute, true);
    }
}
