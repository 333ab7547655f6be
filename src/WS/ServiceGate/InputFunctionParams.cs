using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Linq.Expressions;
using System.Linq;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>InputFunctionParams</b> represents a container in an XML document containing a collection 
	/// of <see cref="InputFunctionParamsRowList Rows">rows</see> of input function params. It is used in <see cref="RunFunctionRequest"/>.
	/// </summary>
	public sealed class InputFunctionParams
	{
		/// <summary>
		/// The value of this constant is '<c>params</c>'.
		/// </summary>
		internal const string ClassElementName = "params";

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParams" /> class.
		/// </summary>
		public InputFunctionParams()
		{
		}

		/// <summary>
		/// Converts the specified <see cref="DataTable">data table</see> to an <see cref="InputFunctionParams">input function params</see> container.
		/// When the name of columns in the data table match with <see cref="InputFunctionParamsDataItem.Name">the item names</see> specified in
		/// the gateaway, the input function params are filled with the column values.
		/// </summary>
		/// <param name="table">The data table to convert.</param>
		public InputFunctionParams(DataTable table)
		{
			_InitializeFromDataTable(table, false);
		}

		/// <summary>
		/// Converts the specified <see cref="DataTable">data table</see> to an <see cref="InputFunctionParams">input function params</see> container.
		/// When the name of columns in the data table match with <see cref="InputFunctionParamsDataItem.Name">the item names</see> specified in
		/// the gateaway, the input function params are filled with the column values.
		/// </summary>
		/// <param name="table">The data table to convert.</param>
		/// <param name="triggerEvents">If true the <see cref="InputFunctionParamsDataItem.TriggerEvents">flag to trigger events</see> is set to true for each item.</param>
		public InputFunctionParams(DataTable table, bool triggerEvents)
		{
			_InitializeFromDataTable(table, triggerEvents);
		}

		/// <summary>
		/// Instance an object of type <see cref="InputFunctionParamsRow">input function params row</see> and return this object. You can
		/// set the value of <see cref="InputFunctionParamsDataItem.Includeness">Includeness</see> within the property values.
		/// This allows to optimize working set of the server memory when sending big tables as parameters.
		/// </summary>
		public InputFunctionParamsRow SingleRow
		{
			get
			{
				// Reading SingleRow changes state. It creates the list when it is null and adds an
				// empty row when there is none. Write still skips a lone row that has no items.
				if (Rows == null) Rows = new InputFunctionParamsRowList();
				if (Rows.Count == 0) Rows.Add(new InputFunctionParamsRow());
				// With several rows, returning Rows[0] would silently drop the others, so this
				// throws instead.
				if (Rows.Count > 1) throw new ServiceGateException(string.Format("There are more than 1 row in the param rows, currently {0}. SingleRow params cannot be used.", Rows.Count));
				return Rows[0];
			}
		}

		/// <summary>
		/// This starts non-null, and Write, the file properties and _InitializeFromDataTable use
		/// Rows without a null check. Only SingleRow recreates it after Rows is set to null.
		/// </summary>
		private InputFunctionParamsRowList _Rows = new InputFunctionParamsRowList();
		/// <summary>
		/// Gets / sets a lost of <see cref="InputFunctionParamsRow">input function params rows</see> 
		/// that contain potentially multiple properties like <see cref="InputFunctionParamsDataItem">input function params data item</see>.
		/// </summary>
		/// <value>A <see cref="InputFunctionParamsRowList"/> object.</value>
		public InputFunctionParamsRowList Rows 
		{ 
			get { return _Rows; } 
			set { _Rows = value; } 
		}

		/// <summary>
		/// Gets a flag containing true if any file content has been set to LastContent = false,
		/// which means that file content is not is a single block.
		/// </summary>
		public bool FileContentFromClientIsUsed
		{
			get
			{
				// This is true as soon as any item holds an InputFile that is not its last chunk,
				// meaning the file arrives in several blocks.
				return (
					from r in Rows
					from c in r.Items
					let f = (c.Value as InputFile)
					where (f != null) && (!f.IsLastContent)
					select f)
					.FirstOrDefault() != null;
			}
		}

		/// <summary>
		/// Gets a flag containing true if any item value is an input file.
		/// </summary>
		public bool FileContentIsUsed
		{
			get
			{
				return (
					from r in Rows
					from c in r.Items
					let f = (c.Value as InputFile)
					where (f != null)
					select f)
					.FirstOrDefault() != null;
			}
		}

		public Dictionary<string, InputFile> FileContentTemporaryFiles
		{
			get
			{
				// Each call builds a new dictionary, so changing the result does not affect the
				// params.
				if(!FileContentIsUsed)
					return new Dictionary<string, InputFile>();

				Dictionary<string, InputFile> fileDictionary = new Dictionary<string, InputFile>();
				IEnumerable<IEnumerable<object>> rowFiles = (from r in Rows
					select r.Items.Select(c => c.Value)
					.Where(val => val is InputFile)
					);

				foreach (IEnumerable<object> files in rowFiles)
				{
					foreach (InputFile file in files)
					{
						// The key is FileId. The same FileId twice throws ArgumentException, and a
						// null FileId throws ArgumentNullException.
						fileDictionary.Add(file.FileId, file);
					}
				}


				return fileDictionary;
			}
		}

		/// <summary>
		/// Writes this <b>InputFunctionParams</b> instance to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the function params data are to be serialized.</param>
		internal void Write(XmlWriter writer)
		{
			// We will not write anything if the function params are not set
			if (Rows.Count == 0) return;
			// The empty case returned above, so Rows[0] exists even though & evaluates both sides.
			// A single row without items writes nothing, which keeps an untouched SingleRow out of
			// the XML.
			if ((Rows.Count == 1) & (Rows[0].Items.Count == 0)) return;

			writer.WriteStartElement(InputFunctionParams.ClassElementName);
			Rows.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionParams" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the data.</param>
		internal InputFunctionParams(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, InputFunctionParams.ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// A repeated rows element replaces the earlier list instead of appending to
					// it.
					if (reader.Name == "rows") Rows = new InputFunctionParamsRowList(reader);
					else ThrowHelper.UnexpectedElement(reader, "rows");
				}

				reader.ReadEndElement();
			}
		}


		/// <summary>
		/// Converts a <see cref="DataTable">data table</see> to an <see cref="InputFunctionParams">input function params</see> container.
		/// When the name of columns in the data table match with <see cref="InputFunctionParamsDataItem.Name">the item names</see> specified in
		/// the <see cref="FunctionParams">function params</see>, the function params are filled with the column values.
		/// </summary>
		/// <param name="table">The data table to convert.</param>
		/// <returns>An <see cref="InputFunctionParams">input function params</see> container.</returns>
		public static InputFunctionParams FromDataTable(DataTable table)
		{
			return FromDataTable(table, false);
		}

		/// <summary>
		/// Converts a <see cref="DataTable">data table</see> to an <see cref="InputFunctionParams">input function params</see> container.
		/// When the name of columns in the data table match with <see cref="InputFunctionParamsDataItem.Name">the item names</see> specified in
		/// the <see cref="FunctionParams">function params</see>, the function params are filled with the column values.
		/// </summary>
		/// <param name="table">The data table to convert.</param>
		/// <param name="triggerEvents">If true the <see cref="InputFunctionParamsDataItem.TriggerEvents">flag to trigger events</see> is set to true for each item.</param>
		/// <returns>An <see cref="InputFunctionParams">input function params</see> container.</returns>
		public static InputFunctionParams FromDataTable(DataTable table, bool triggerEvents)
		{
			InputFunctionParams parameters = new InputFunctionParams();
			parameters._InitializeFromDataTable(table, triggerEvents);
			return parameters;
		}

		private void _InitializeFromDataTable(DataTable table, bool triggerEvents)
		{
			// The null check comes before Clear, so a null table leaves the existing rows
			// untouched.
			ThrowHelper.CheckArgumentNull(table, "table");

			// Existing rows are discarded. Each DataRow becomes one row with one item per column,
			// in column order, and DBNull values are passed on unchanged. A table without rows
			// leaves Rows empty, and Write then emits nothing.
			Rows.Clear();
			foreach (DataRow row in table.Rows)
			{
				var xmlRow = new InputFunctionParamsRow();
				foreach (DataColumn column in table.Columns)
				{
					xmlRow.SetItem(column.ColumnName, row[column], triggerEvents);
				}
				Rows.Add(xmlRow);
			}
		}
	}
}
