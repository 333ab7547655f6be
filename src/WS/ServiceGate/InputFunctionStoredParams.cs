using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>InputFunctionStoredParams</b> represents a container in an XML document containing a collection 
	/// of <see cref="InputFunctionParams">input function params</see>. It is used in <see cref="RunFunctionRequest"/>.
	/// </summary>
	public sealed class InputFunctionStoredParams
	{
		/// <summary>
		/// The value of this constant is '<c>storedParams</c>'.
		/// </summary>
		internal const string ClassElementName = "storedParams";

		/// <summary>
		/// The value of this constant is '<c>1496</c>'.
		/// </summary>
		internal const int StoredParamsClassId = 1496;

		private DataRecord _Record;
		/// <summary>
		/// Gets / sets a data record which acts like a container which references all available input params from a stored procedure.
		/// </summary>
		/// <value>A <see cref="DataRecord"/> object.</value>
		public DataRecord Record 
		{ 
			get { return _Record; } 
			set { _Record = value; } 
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionStoredParams" /> class.
		/// </summary>
		public InputFunctionStoredParams()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionStoredParams" /> class.
		/// </summary>
		/// <param name="paramsRecordNumber">The number of the parameter record.</param>
		public InputFunctionStoredParams(int paramsRecordNumber)
		{
			// The record is addressed by the fixed StoredParamsClassId together with the given
			// record number.
			Record = new DataRecord(StoredParamsClassId, paramsRecordNumber);
		}

		/// <summary>
		/// Writes this <b>InputFunctionStoredParams</b> instance to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the function params data are to be serialized.</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(InputFunctionStoredParams.ClassElementName);
			// Without a Record an empty storedParams element is still written.
			if (Record != null) Record.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputFunctionStoredParams" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the data.</param>
		internal InputFunctionStoredParams(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, InputFunctionStoredParams.ClassElementName);
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					// A repeated RECORD element replaces the earlier record instead of adding to
					// it.
					if (reader.Name == "RECORD") Record = new DataRecord(reader);
					else ThrowHelper.UnexpectedElement(reader, "RECORD");
				}

				reader.ReadEndElement();
			}
		}
	}
}
