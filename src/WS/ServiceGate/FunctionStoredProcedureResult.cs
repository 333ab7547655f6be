using System.Xml;
using System.Xml.Serialization;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <br><b>FunctionStoredProcedureResult</b> represents the results of a stored procedure execution.</br>
	/// </summary>
	public sealed class FunctionStoredProcedureResult : IXmlEntity
	{
		/// <summary>
		/// The element name of the stored procedure result element inside the document.
		/// </summary>
		internal const string ClassElementName = "storedProcedureResult";

		private FunctionStoredProcedureResultItemList _Items;
		/// <summary>
		/// This collection holds all the results of multiple stored procedure executions.
		/// </summary>
		public FunctionStoredProcedureResultItemList Items
		{
			get { return _Items; }
			set { _Items = value; }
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
		/// Serializes the current instance of <see cref="FunctionStoredProcedureResult">stored procedure result</see> to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the stored procedure result are to be serialized.</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			// A null or empty list writes no items element, so after a round trip Read leaves
			// Items null rather than an empty list.
			if (Items != null && Items.Count > 0)
				Items.Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes the state of the current instance of <see cref="FunctionStoredProcedureResult">stored procedure result</see> 
		/// from the specified <see cref="XmlReader">XML reader</see>.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the stored procedure result.</param>
		public void Read(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			// With no child element Items keeps its current value.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int level = reader.Depth;
				while (reader.Depth == level)
				{
					switch (reader.Name)
					{
						case FunctionStoredProcedureResultItemList.ClassElementName:
							// A repeated items element replaces the earlier list instead of
							// appending to it.
							Items = new FunctionStoredProcedureResultItemList();
							Items.Read(reader);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, FunctionStoredProcedureResultItemList.ClassElementName);
							break;
					}
				}

				reader.ReadEndElement();
			}
		}
	}
}
