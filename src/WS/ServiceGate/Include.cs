using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// The object used to load the entity with additionals attributes. All additional attributes are added to explicit attribute list.
	/// </summary>
	public sealed class Include
	{
		#region Instance data members

		/// <summary>
		/// Every public constructor sets this to a new list, but the setter accepts null and Write
		/// allows for it.
		/// </summary>
		private ExplicitAttributeList _ExplicitAttributes;

		#endregion

		#region Instance properties

		/// <summary> The object used to load the entity with additionals attributes. </summary>
        /// <remarks>Object is used by send request.</remarks>
		public ExplicitAttributeList ExplicitAttributes
		{
			get { return this._ExplicitAttributes; }
			set { this._ExplicitAttributes = value; }
		}

		#endregion

		#region Constructors

        /// <summary> Initializes a new instance of the Include with the ExplicitAttributeList without elements. </summary>
        public Include()
		{
			// Starts with an empty list so attributes can be added straight away without a null
			// check.
			this.ExplicitAttributes = new ExplicitAttributeList();
		}

        /// <summary> Initializes a new instance of the Include and adding the additional attribute with name specified. </summary>
        /// <param name="attributeName">Name of the additional attribute</param>
        public Include(string attributeName)
		{
			this.ExplicitAttributes = new ExplicitAttributeList();
			this.ExplicitAttributes.Add(new ExplicitAtrribute(attributeName));
		}

        /// <summary> Initializes a new instance of the Include and adding many additional attributes. </summary>
        /// <param name="explicitAtrributes">The object implementing IEnumerable which elements are added to ExplicitAttributeList.</param>
        public Include(IEnumerable<ExplicitAtrribute> explicitAtrributes)
		{
			this.ExplicitAttributes = new ExplicitAttributeList();
			this.ExplicitAttributes.AddRange(explicitAtrributes);
		}

		#endregion

		#region Required constructors

        /// <summary> Internal constructor via XmlReader. </summary>
        /// <param name="reader">The XmlReader.</param>
		internal Include(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);
			// An include with no children is rejected, unlike most readers here, which accept an
			// empty element.
			if(XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch(reader.Name)
					{
						case "explicitAttributes": 
							// A repeated explicitAttributes element replaces the list instead of
							// adding to it, so only the last one counts.
							this.ExplicitAttributes = new ExplicitAttributeList(); 
							this.ExplicitAttributes.Read(reader); 
							break;
						default:
                            ThrowHelper.UnexpectedElement(reader,
                                "explicitAttributes");
							break;
					}
				}
				reader.ReadEndElement(); // read current element
			}
            else
            {
                throw new ServiceGateException("Child elements expected.");
            }
		}

		#endregion

		#region Methods
        /// <summary>
        /// Writes the XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter instance.</param>
		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(Include.ClassElementName);
			// A null list still writes an empty include element, and the reading constructor
			// rejects that element.
			if(this.ExplicitAttributes != null) this.ExplicitAttributes.Write(writer);
			writer.WriteEndElement();
		}

		#endregion
		#region Public members
        internal const String ClassElementName = "include";
		#endregion
	}
}
