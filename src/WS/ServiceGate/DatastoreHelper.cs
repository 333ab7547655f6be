/*
 * Converts between .NET column types and the type names stored in datastore XML, and holds the
 * element names of that XML. DatastoreWriter puts XmlDataTypeName's result in each Column's
 * DataType attribute, and DatastoreReader turns it back into a DataColumn type through
 * XmlDataTypeNameInverse, so the two methods must change together. FindNameType is a separate
 * lookup over a sorted table of XML Schema names, answered by binary search.
 */
using System;

using System.Data.SqlTypes;


namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Helper for datastore serialization.
	/// </summary>
	internal static class DatastoreHelper
	{
		/// <summary>
		/// Root element that wraps a whole list; DatastoreReader.ReadData rejects any other name
		/// here and accepts only Datastore children under it.
		/// </summary>
		internal const string DatastoresClassElementName = "Datastores";
		/// <summary>
		/// Element for one table; the writer adds a TableName attribute, which the reader applies
		/// when it creates the table itself.
		/// </summary>
		internal const string DatastoreClassElementName = "Datastore";




		#region XML Schema binary serialized datatypes conversion

		/// <summary>
		/// Throws ArgumentException for any name without a case, so every name XmlDataTypeName can
		/// emit for a column must appear here or reading that definition fails.
		/// </summary>
		internal static Type XmlDataTypeNameInverse(string type)
		{
			switch (type)
			{
				case "_":
					return typeof(char);
				case "base64Binary":
					return typeof(byte[]);
				case "dateTime":
					return typeof(DateTime);
				case "duration":
					return typeof(TimeSpan);
				case "decimal":
					return typeof(decimal);
				case "boolean":
					return typeof(bool);
				case "float":
					return typeof(float);
				case "double":
					return typeof(double);
				case "byte":
					// XML Schema byte is signed, so it maps to SByte and unsignedByte to Byte;
					// XmlDataTypeName keeps the same pairing.
					return typeof(SByte);
				case "unsignedByte":
					return typeof(Byte);
				case "short":
					return typeof(Int16);
				case "int":
					return typeof(Int32);
				case "long":
					return typeof(Int64);
				case "unsignedShort":
					return typeof(UInt16);
				case "unsignedInt":
					return typeof(UInt32);
				case "unsignedLong":
					return typeof(UInt64);
				case "anyURI":
					return typeof(Uri);
				case "hexBinary":
					// Reads back as SqlBinary, while the lookup table at the end of the class maps
					// the same name to byte[].
					return typeof(SqlBinary);
				case "string":
					return typeof(string);
				case "anyType":
					return typeof(object);
				// SQL Server UniqueIdentifier
				case "guid":
					return typeof(Guid);
				default:
					throw new ArgumentException(String.Format("Invalid type '{0}'", type), "type");
			}
		}


		/// <summary>
		/// Several SqlTypes share a name with a CLR type and come back as that CLR type: a SqlInt32
		/// column is written as int and read back as Int32, and SqlXml is written as anyType and
		/// read back as object.
		/// </summary>
		internal static string XmlDataTypeName(Type type)
		{
			if (type == typeof(char))
			{
				return "_";
			}
			if (type == typeof(byte[]) || type == typeof(SqlBytes))
			{
				return "base64Binary";
			}
			if (type == typeof(DateTime) || type == typeof(SqlDateTime))
			{
				return "dateTime";
			}
			if (type == typeof(TimeSpan))
			{
				return "duration";
			}
			if (type == typeof(decimal) || type == typeof(SqlDecimal) || type == typeof(SqlMoney))
			{
				return "decimal";
			}
			if (type == typeof(bool) || type == typeof(SqlBoolean))
			{
				return "boolean";
			}
			if (type == typeof(float) || type == typeof(SqlSingle))
			{
				return "float";
			}
			if (type == typeof(double) || type == typeof(SqlDouble))
			{
				return "double";
			}
			if (type == typeof(sbyte) || type == typeof(SqlByte))
			{
				return "byte";
			}
			if (type == typeof(byte))
			{
				return "unsignedByte";
			}
			if (type == typeof(short) || type == typeof(SqlInt16))
			{
				return "short";
			}
			if (type == typeof(int) || type == typeof(SqlInt32))
			{
				return "int";
			}
			if (type == typeof(long) || type == typeof(SqlInt64))
			{
				return "long";
			}
			if (type == typeof(ushort))
			{
				return "unsignedShort";
			}
			if (type == typeof(uint))
			{
				return "unsignedInt";
			}
			if (type == typeof(ulong))
			{
				return "unsignedLong";
			}
			if (type == typeof(Uri))
			{
				return "anyURI";
			}
			if (type == typeof(SqlBinary))
			{
				return "hexBinary";
			}
			// SqlGuid is written as string rather than guid, so such a column is restored as a
			// string column.
			if (type == typeof(string) || type == typeof(SqlString) || type == typeof(SqlChars) || type == typeof(SqlGuid))
			{
				return "string";
			}
			if (type == typeof(Guid))
			{
				return "guid";
			}
			if (type == typeof(object) || type == typeof(SqlXml))
			{
				return "anyType";
			}
			// Types with no branch, such as DateTimeOffset, get this fallback name.
			return string.Empty;
		}
		#endregion XML Schema binary serialized datatypes conversion



		#region XML datatypes conversion

		// Mapping of XML schema data type names to .NET types

		#region Class members - variables, structures, types

		internal static NameType FindNameType(string name)
		{
			// BinarySearch compares each entry with the string, which calls NameType.CompareTo
			// with the name; the comparison is ordinal and case-sensitive, so "gYear" finds the
			// DateTime entry while "GYear" throws ServiceGateException.
			int index = Array.BinarySearch(DatastoreHelper._MapNameTypeXsd, name);
			if (index < 0)
			{
				throw new ServiceGateException(String.Format("Undefined data type {0}.", name));
			}
			return DatastoreHelper._MapNameTypeXsd[index];
		}


		/// <summary>
		/// Entry of the lookup table; CompareTo casts its argument to string, so entries can be
		/// compared with a searched name but not with each other.
		/// </summary>
		internal sealed class NameType : IComparable
		{
			// Fields
			public readonly string Name;
			public readonly Type Type;

			// Constructors
			public NameType(string name, Type type)
			{
				this.Name = name;
				this.Type = type;
			}

			// Methods
			public int CompareTo(object obj)
			{
				return string.Compare(this.Name, (string)obj, StringComparison.Ordinal);
			}
		}

		#endregion


		#region Private members - variables

		/// <summary>
		/// Must stay sorted in ordinal order for FindNameType's binary search: upper-case names
		/// such as QName come before anyType because capitals sort below lower-case letters. An
		/// entry out of order can make lookups miss names that are present.
		/// </summary>
		private static readonly NameType[] _MapNameTypeXsd = new NameType[] {
			new NameType("ENTITIES", typeof(string)),
			new NameType("ENTITY", typeof(string)), 
			new NameType("ID", typeof(string)), 
			new NameType("IDREF", typeof(string)), 
			new NameType("IDREFS", typeof(string)), 
			new NameType("NCName", typeof(string)), 
			new NameType("NMTOKEN", typeof(string)), 
			new NameType("NMTOKENS", typeof(string)), 
			new NameType("NOTATION", typeof(string)), 
			new NameType("Name", typeof(string)), 
			new NameType("QName", typeof(string)), 
			new NameType("anyType", typeof(object)), 
			new NameType("anyURI", typeof(Uri)), 
			new NameType("base64Binary", typeof(byte[])), 
			new NameType("boolean", typeof(bool)), 
			new NameType("byte", typeof(sbyte)), 
			new NameType("date", typeof(DateTime)), 
			new NameType("dateTime", typeof(DateTime)), 
			new NameType("decimal", typeof(decimal)), 
			new NameType("double", typeof(double)), 
			new NameType("duration", typeof(TimeSpan)), 
			new NameType("float", typeof(float)), 
			new NameType("gDay", typeof(DateTime)), 
			new NameType("gMonth", typeof(DateTime)), 
			new NameType("gMonthDay", typeof(DateTime)), 
			new NameType("gYear", typeof(DateTime)), 
			new NameType("gYearMonth", typeof(DateTime)), 
			new NameType("hexBinary", typeof(byte[])), 
			new NameType("int", typeof(int)), 
			new NameType("integer", typeof(long)), 
			new NameType("language", typeof(string)), 
			new NameType("long", typeof(long)), 
			new NameType("negativeInteger", typeof(long)), 
			new NameType("nonNegativeInteger", typeof(ulong)), 
			new NameType("nonPositiveInteger", typeof(long)), 
			new NameType("normalizedString", typeof(string)), 
			new NameType("positiveInteger", typeof(ulong)), 
			new NameType("short", typeof(short)), 
			new NameType("string", typeof(string)), 
			new NameType("time", typeof(DateTime)), 
			new NameType("unsignedByte", typeof(Byte)), 
			new NameType("unsignedInt", typeof(UInt32)), 
			new NameType("unsignedLong", typeof(UInt64)), 
			new NameType("unsignedShort", typeof(UInt16))
		};

		#endregion

		#endregion XML datatypes conversion
	}
}
