using System;
using System.Data;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// This class is used for serialization of a Datastore and does not appear in the published client service interface.
    /// </summary>
    public sealed class DatastoreWriter<T> where T : DataTable, new()
    {
        /// <summary>
        /// Settings for serialization.
        /// </summary>
        internal readonly DatastoreWriterSettings Settings;


        /// <summary>
        /// Creates new instance of <see cref="DatastoreWriter{T}"/> object based on <see cref="Settings"/> object.
        /// </summary>
        /// <param name="writeDefinition"><c>TRUE</c> means to write datastore definition.</param>
        public DatastoreWriter(bool writeDefinition)
            : this(new DatastoreWriterSettings(ColumnMappingType.Element, writeDefinition))
        {
        }

        /// <summary>
        /// Creates new instance of <see cref="DatastoreWriter{T}"/> object based on <see cref="Settings"/> object.
        /// </summary>
        /// <param name="settings"><see cref="Settings"/> object</param>
        public DatastoreWriter(DatastoreWriterSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Writes one table to the specified Xml writer.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="table">Table to write.</param>
        public void WriteDatastore(XmlWriter writer, T table)
        {
            _WriteDatastore(writer, table);
        }


        /// <summary>
        /// Writes the collection of tables from enumerator to the specified Xml writer.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="tables">Tables from enumerator to write.</param>
        public void WriteDatastores(XmlWriter writer, IEnumerable<T> tables)
        {
            this._WriteDatastores(writer, tables);
        }


        private void _WriteDatastores(XmlWriter writer, IEnumerable<T> tables)
        {
            writer.WriteStartElement(DatastoreHelper.DatastoresClassElementName);
            foreach (T item in tables)
            {
                _WriteDatastore(writer, item);
            }
            writer.WriteEndElement();
        }


        string _RemoveInvalidXmlChars(string text)
        {
            return Strings.RemoveInvalidXmlChars(text);
        }


        private void _WriteDatastore(XmlWriter writer, DataTable table)
        {
            writer.WriteStartElement(DatastoreHelper.DatastoreClassElementName);
            // The reader restores this name only when it is non-empty.
            writer.WriteAttributeString("TableName", table.TableName);

            // Write table definition
            if (Settings.WriteDefinition) _WriteColumnDefinition(writer, table);

            // Write data element
            writer.WriteStartElement("DataRows");
            foreach (DataRow row in table.Rows)
            {
                // Write row
                writer.WriteStartElement("DataRow");
                foreach (DataColumn column in table.Columns)
                {
                    // Write row value
                    bool isDBNull = row[column] == DBNull.Value;
                    // The writer must use a mapping the reader can detect: Attribute drops null
                    // columns entirely, while Element marks each null with IsNull="True".
                    switch (Settings.ColumnMapping)
                    {
                        case ColumnMappingType.Attribute:
                            if (!isDBNull)
                            {
                                // An attribute-mapped row with every value null has no attributes,
                                // so a reader still detecting the mapping would treat it as
                                // element mapping.
                                writer.WriteAttributeString(column.ColumnName, _RemoveInvalidXmlChars(XmlGateConvert.ToString(row[column])));
                            }
                            break;
                        case ColumnMappingType.Element:
                            if (isDBNull)
                            {
                                writer.WriteStartElement(column.ColumnName);
                                writer.WriteAttributeString("IsNull", "True");
                                writer.WriteEndElement();
                            }
                            else
                            {
                                // An empty string is written as an empty element, which reads back
                                // as String.Empty for string columns only.
                                writer.WriteElementString(column.ColumnName, _RemoveInvalidXmlChars(XmlGateConvert.ToString(row[column])));
                            }

                            break;
                        default:
                            throw ThrowHelper.InvalidEnumValue(Settings.ColumnMapping);
                    }
                }
                writer.WriteEndElement(); // It closes DataRow element
            }
            writer.WriteEndElement(); // It closes DataRows element
            writer.WriteEndElement(); // It closes Datastore element
        }

        private static void _WriteColumnDefinition(XmlWriter writer, DataTable table)
        {
            // The Definition element comes before DataRows, because the reader rejects a
            // Definition that follows rows.
            writer.WriteStartElement(DatastoreReader<T>.DefinitionElementName);
            writer.WriteStartElement("Columns");
            foreach (DataColumn column in table.Columns)
            {
                writer.WriteStartElement("Column");
                writer.WriteAttributeString("Name", column.ColumnName);
                writer.WriteAttributeString("DataType", DatastoreHelper.XmlDataTypeName(column.DataType));
                _WriteColumnCaption(writer, column);
                writer.WriteEndElement();
            }
            writer.WriteEndElement(); // Close "Columns" element
            writer.WriteEndElement(); // Closes "Definition" element
        }


        private static void _WriteColumnCaption(XmlWriter writer, DataColumn column)
        {
            // Caption is written only when it differs from the column name; the reader otherwise
            // leaves the DataColumn default.
            if (column.Caption != column.ColumnName) writer.WriteAttributeString("Caption", column.Caption);
        }


    }


    /// <summary>
    /// Settings for serialization.
    /// </summary>
    public sealed class DatastoreWriterSettings
    {
        /// <summary>
        /// <see cref="ColumnMappingType"/> strategy of columns serialization.
        /// </summary>
        public readonly ColumnMappingType ColumnMapping = ColumnMappingType.Element;

        /// <summary>
        /// <c>TRUE</c> tells serializer to serialize definition.
        /// </summary>
        public readonly bool WriteDefinition = true;

        /// <summary>
        /// Constructor for settings.
        /// </summary>
        /// <param name="columnMapping"><see cref="ColumnMappingType"/></param>
        /// <param name="writeDefinition"><c>TRUE</c> means to write datastore definition.</param>
        public DatastoreWriterSettings(ColumnMappingType columnMapping, bool writeDefinition)
        {
            ColumnMapping = columnMapping;
            WriteDefinition = writeDefinition;
        }
    }
}
