using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// This class is used for deserialization of a Datastore and does not appear in the published client service interface.
	/// </summary>
	public sealed class DatastoreReader<T> where T : DataTable, new()
	{
		#region Constants

		internal const string DefinitionElementName = "Definition";
		internal const string DataRowsElementName = "DataRows";
		internal const string DataRowElementName = "DataRow";

		#endregion Constants



		/// <summary>
		/// Create new instance of <see cref="DatastoreReader{T}"/>
		/// </summary>
		public DatastoreReader()
		{
		}


		#region Public read methods

		/// <summary>
		/// Reads previously serialized datastore to the new instance of <typeparamref name="T"/>.
		/// </summary>
		/// <param name="reader">Xml reader.</param>
		/// <returns>Allocated and initialized datastore.</returns>
		public T ReadDatastore(XmlReader reader)
		{
			return this._ReadDatastore(reader);
		}


		/// <summary>
		/// Reads previously serialized datastores to the new instance of <see cref="DatastoreList{T}"/>.
		/// </summary>
		/// <param name="reader">Xml reader.</param>
		/// <returns>Allocated and initialized datastores.</returns>
		public DatastoreList<T> ReadDatastores(XmlReader reader)
		{
			DatastoreList<T> retval = new DatastoreList<T>();
			this.ReadData(reader, retval);
			return retval;
		}


		/// <summary>
		/// Read list of datastores from xml and add datastores to the specified list.
		/// </summary>
		/// <param name="reader">Xml reader.</param>
		/// <param name="tables">List to fill.</param>
		internal void ReadData(XmlReader reader, IList<T> tables)
		{
			XmlReadingSupport.CheckElement(reader, DatastoreHelper.DatastoresClassElementName);

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case DatastoreHelper.DatastoreClassElementName:
							tables.Add(this._ReadDatastore(reader));
							break;
						default:
							// Only Datastore children are allowed under Datastores.
							ThrowHelper.UnexpectedElement(reader, DatastoreHelper.DatastoreClassElementName);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}


		/// <summary>
		/// Read serialized datastore into the specified datastore.
		/// </summary>
		/// <param name="reader">Xml reader.</param>
		/// <param name="table">Target table.</param>
		public void ReadData(XmlReader reader, T table)
		{
			this._ReadDatastore(reader, table, true);
		}


		private void _ReadDatastore(XmlReader reader, T table, bool schemaCreated)
		{
			// schemaCreated is true when the caller supplies a table whose columns already exist.
			bool dataRowsRead = false;

			XmlReadingSupport.CheckElement(reader, DatastoreHelper.DatastoreClassElementName);

			// The root element must be 'Datastore'
			// Read all elements inside Datastore element.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case DefinitionElementName:
							// Rows may not precede the Definition, since reading the definition
							// would rebuild the columns under existing rows.
							if (dataRowsRead) throw new InvalidOperationException("Definition elemet must be specified prior to DataRows element.");
							_ReadDefinition(reader, table);
							schemaCreated = true;
							break;
						case DataRowsElementName:
							this._ReadDataRows(reader, table, schemaCreated);
							dataRowsRead = true;
							break;
						default:
							// Unknown children are skipped rather than rejected, unlike the
							// Datastores wrapper.
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				reader.ReadEndElement();
			}
		}


		private T _ReadDatastore(XmlReader reader)
		{
			T table = new T();
			// The TableName attribute must be read now, before the reader moves into the children;
			// an empty name keeps the table's default.
			string tableName = reader.GetAttribute("TableName");
			if (!String.IsNullOrEmpty(tableName)) table.TableName = tableName;
			this._ReadDatastore(reader, table, false);
			return table;
		}

		#endregion Public read methods


		#region Private parts for datastore

		//Read data row from xml to the table
		private void _ReadDataRows(XmlReader reader, DataTable table, bool schemaCreated)
		{
			// The mapping is fixed by the first row and reused for all later rows in this DataRows
			// block.
			ColumnMappingType columnMapping = default(ColumnMappingType);	// Not determined yet
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case DataRowElementName:
							if (!schemaCreated)
							{
								// Workaround for Datastores serialized without definition:
								// In this case the first DataRow element is read as a whole document and the columns are created from it.
								columnMapping = ColumnMappingType.Element;
								XmlDocument dataRowDocument = new XmlDocument();
								// ReadSubtree leaves the outer reader on the DataRow end tag,
								// which is consumed next so the depth loop continues with the
								// sibling.
								dataRowDocument.Load(reader.ReadSubtree());
								if (reader.NodeType == XmlNodeType.EndElement) reader.ReadEndElement();
								// Without a definition every column is created as string, named
								// after the first row's child elements.
								_CreateDefinitionFromDataRowElement(dataRowDocument.DocumentElement, table);

								schemaCreated = true;
								// Now read the data row from xml document
								XmlNodeReader nodeReader = new XmlNodeReader(dataRowDocument.DocumentElement);
								nodeReader.MoveToContent();
								_AppendDataRowFromElements(nodeReader, table, ref columnMapping);
							}
							else
							{
								switch (columnMapping)
								{
									case ColumnMappingType.Element:
										_AppendDataRowFromElements(reader, table);
										break;
									case ColumnMappingType.Attribute:
										_AppendDataRowFromAttributes(reader, table);
										break;
									default:
										// In this case the columnMapping was not set yet, so it is determined
										// from the current DataRow element
										if (reader.HasAttributes)
										{
											columnMapping = ColumnMappingType.Attribute;
											_AppendDataRowFromAttributes(reader, table);
										}
										else
										{
											_AppendDataRowFromElements(reader, table, ref columnMapping);
										}
										break;
								}
							}
							break;
						default:
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
					}
				}
				reader.ReadEndElement();
			}

		}


		private static void _AppendDataRowFromAttributes(XmlReader reader, DataTable table)
		{
			// Create a new DataRow and fill values.
			DataRow row = table.NewRow();
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Attribute names must match existing columns; an unknown name throws instead
					// of adding a column.
					int columnIndex = table.Columns.IndexOf(reader.Name);
					if (columnIndex == -1) throw new ServiceGateException(String.Format("Column «{0}» was not found in table definition.", reader.Name));
					_SetItemValue(table, row, columnIndex, reader.Value);
				}
			}

			table.Rows.Add(row);
			XmlReadingSupport.SkipCurrentElement(reader);
		}


		private static void _SetItemValue(DataTable table, DataRow row, int columnIndex, string value)
		{
			Type type = table.Columns[columnIndex].DataType;
			// Binary columns come in as Base64, Guid columns as standard GUID text, and duration
			// and anyURI columns as TimeSpan and Uri text, because Convert.ChangeType handles none
			// of them.
			if (type == typeof(byte[]))
			{
				row[columnIndex] = Convert.FromBase64String(value);
			}
			else if (type == typeof(Guid))
			{
				row[columnIndex] = new Guid(value);
			}
			else if (type == typeof(TimeSpan))
			{
				row[columnIndex] = TimeSpan.Parse(value, InternalCultureInfo.Current);
			}
			else if (type == typeof(Uri))
			{
				row[columnIndex] = new Uri(value, UriKind.RelativeOrAbsolute);
			}
			else
			{
				// Other types are parsed with InternalCultureInfo.Current, so the reader must use
				// the same culture as the writer's XmlGateConvert.ToString.
				row[columnIndex] = Convert.ChangeType(value, type, InternalCultureInfo.Current);
			}
		}


		// using elements mapping
		private static void _AppendDataRowFromElements(XmlReader reader, DataTable table)
		{
			ColumnMappingType columnMapping = default(ColumnMappingType);
			_AppendDataRowFromElements(reader, table, ref columnMapping);
		}

		// using elements mapping
		private static void _AppendDataRowFromElements(XmlReader reader, DataTable table, ref ColumnMappingType columnMapping)
		{
			DataRow row = table.NewRow();
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				columnMapping = ColumnMappingType.Element;
				int targetDepth = reader.Depth;
				while (reader.Depth == targetDepth)
				{
					string isNull = reader.GetAttribute("IsNull");
					// A child flagged IsNull="True" leaves the column unassigned, so it keeps the
					// DataRow default.
					if (isNull != "True")
					{
						int columnIndex = table.Columns.IndexOf(reader.Name);
						if (columnIndex == -1) throw new ServiceGateException(String.Format("Column «{0}» was not found in table definition.", reader.Name));
						string valueText = XmlReadingSupport.ReadText(reader, null);
						if (valueText == null)
						{
							// An empty element gives an empty string for string columns; other
							// types keep the column default.
							if (table.Columns[columnIndex].DataType == typeof(string)) row[columnIndex] = String.Empty;
						}
						else
						{
							_SetItemValue(table, row, columnIndex, valueText);
						}
					}
					else
					{
						// Skip the null element so that reading continues with the next sibling
						XmlReadingSupport.SkipCurrentElement(reader);
					}
				}
				reader.ReadEndElement();
			}
			// A DataRow with no children still adds a row, filled with column defaults.
			table.Rows.Add(row);
		}

		private static void _ReadDefinition(XmlReader reader, DataTable table)
		{
			XmlReadingSupport.CheckElement(reader, DefinitionElementName);

			// Move forward in steam if element DefinitionElementName is the current element.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "Columns":
							_AppendColumns(reader, table);
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, "Columns");
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		private static void _CreateDefinitionFromDataRowElement(XmlElement dataRowElement, DataTable table)
		{
			foreach (XmlElement rowElement in dataRowElement.ChildNodes)
			{
				table.Columns.Add(rowElement.Name, typeof(string));
			}
		}

		private static void _AppendColumns(XmlReader reader, DataTable table)
		{
			// The definition replaces any columns already on the table, so a pre-built schema is
			// overwritten.
			if (table.Columns.Count > 0) table.Columns.Clear();
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "Column":
							string dataType = reader.GetAttribute("DataType");
							// A DataType value that is unknown or missing makes
							// XmlDataTypeNameInverse throw ArgumentException.
							DataColumn column = new DataColumn(reader.GetAttribute("Name"), DatastoreHelper.XmlDataTypeNameInverse(dataType));
							string caption = reader.GetAttribute("Caption");
							if (caption != null) column.Caption = caption;
							table.Columns.Add(column);
							XmlReadingSupport.SkipCurrentElement(reader);
							break;
						default:
							ThrowHelper.UnexpectedElement(reader, "Column");
							break;
					}
				}
				reader.ReadEndElement();
			}
		}

		#endregion Private parts for datastore
	}
}
