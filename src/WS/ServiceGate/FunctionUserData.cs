using System;
using System.Data;
using System.Xml;
using Velmetia.Xml.Datastore;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// <b>FunctionUserData</b> repreaents user data inside the gateway.
	/// </summary>
	/// <remarks>
	/// To the element <c>USERDATA</c> any XML fragment can be assigned.
	/// Around this container there is no tagging. This means the tags of the custom defined elements will not be escaped.
	/// </remarks>
	[Serializable()]
	public sealed class FunctionUserData : UserData
	{
		/// <summary>
		/// The value of this constant is '<c>USERDATA</c>'.
		/// </summary>
		internal const string ClassElementName = "USERDATA";

		/// <summary>
		/// Gets the name of the class element.
		/// </summary>
		/// <returns>The name of the class element which is an XML element in the function parameters XML representation.</returns>
		internal override string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionUserData" /> class.
		/// </summary>
		public FunctionUserData()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionUserData" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the user data.</param>
		internal FunctionUserData(XmlReader reader)
			: base(reader)
		{
		}

		/// <summary>
		/// Stores a datastore in the user data. It will be serialized as Datastore element within the USERDATA element.
		/// </summary>
		/// <typeparam name="T">The type of the datastore to store.</typeparam>
		/// <param name="table">The datastore table to store.</param>
		public void SetDatastore<T>(T table) where T : DataTable, new()
		{
			// Disposing the fragment writer flushes it, so the datastore must be written inside
			// this using block.
			using (XmlWriter writer = base.CreateXmlFragmentWriter())
			{
				DatastoreWriter<T> datastoreWriter = new DatastoreWriter<T>(true);
				datastoreWriter.WriteDatastore(writer, table);
			}
		}

		/// <summary>
		/// Gets a datastore of a specific type from the user data structure. This allows for using a named datastore (Datastore element) within the user data element.
		/// </summary>
		/// <typeparam name="T">The type of the datastore to get.</typeparam>
		/// <returns>The desired datastore, never null.</returns>
		public T GetDatastore<T>() 
			where T : DataTable, new()
		{
			T datastore = default(T);

			DatastoreReader<T> reader = new DatastoreReader<T>();
			using (XmlReader xmlReader = base.CreateXmlFragmentReader())
			{
				// MoveToContent skips whitespace, comments and processing instructions, so only
				// the first element of the fragment is checked.
				xmlReader.MoveToContent();
				// A fragment that starts with any other element throws, even when a Datastore
				// element follows it.
				if(xmlReader.Name == "Datastore")
					datastore = reader.ReadDatastore(xmlReader);
				else
					throw new ServiceGateException("Datastore element not found in XML fragment.");
			}

			return datastore;
		}
	}
}
