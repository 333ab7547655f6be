using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// The Explicit atrribute object is used in Include class to define additional attrbute in entity retrieval.
	/// </summary>
	public sealed class ExplicitAtrribute : IXmlEntity
	{
		#region Instance data members

		private string _AttributeName;
		/// <summary>
		/// Holds a string, a DataRecord or DBNull.Value after reading; any object can be set
		/// directly.
		/// </summary>
		private object _AttributeValue;

		#endregion

		#region Instance properties

        /// <summary> Gets or sets the AttributeName which will be evaluated. </summary>
		public string AttributeName
		{
			get { return this._AttributeName; }
			set { this._AttributeName = value; }
		}

        /// <summary> Gets or sets the AttributeValue specifying which values of the AttributeName should be evaluated. </summary>
		public object AttributeValue
		{
			get { return this._AttributeValue; }
			set { this._AttributeValue = value;}
		}

		internal string ValueAsXml
		{
			get { return XmlGateConvert.ToString(this.AttributeValue);}
		}
		#endregion

		#region Constructors

        /// <summary> Initializes a new instance of ExplicitAtrribute with a given attribute name. </summary>
        /// <param name="attributeName">Name of the AttributeName.</param>
		public ExplicitAtrribute(string attributeName)
		{
			this.AttributeName = attributeName;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ExplicitAtrribute"/> class.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="value">The attribute value.</param>
		public ExplicitAtrribute(string attributeName, object value)
		{
			this.AttributeName = attributeName;
			this.AttributeValue = value;
		}

		#endregion

		#region Required constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExplicitAtrribute"/> class.
        /// </summary>
		public ExplicitAtrribute()
		{
		}

		#endregion

		#region IXmlEntity Members
        /// <summary>
        /// Gets the name of the class element.
        /// </summary>
        /// <returns>The class element name.</returns>
		public string GetClassElementName()
		{
			return ExplicitAtrribute.ClassElementName;
		}

        /// <summary>
        /// Writes XML fragment to XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter.</param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(GetClassElementName());
			writer.WriteAttributeString("attributeName", this.AttributeName);
			// Characters that XML cannot hold are removed, so the value read back can differ from
			// the one set.
			writer.WriteAttributeString("attributeValue", Strings.RemoveInvalidXmlChars(this.ValueAsXml));
			writer.WriteEndElement();
		}

        /// <summary>
        /// Reads XML fragment from XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader.</param>
		public void Read(XmlReader reader)
		{
			this.AttributeName = reader.GetAttribute("attributeName");
			// A missing or empty name throws before the value is looked at.
			if(String.IsNullOrEmpty(this.AttributeName))
			{
                throw new ServiceGateException("AttributeName must be set.");
			}
			_InitFieldsFromReader(reader.GetAttribute("attributeValue"));
            // Moves past this element, including any children, so the enclosing list loop sees the
            // next sibling.
            XmlReadingSupport.SkipCurrentElement(reader);
		}

        /// <summary>
        /// A missing attribute and an empty string both turn into DBNull.Value, so no difference
        /// between the two survives a read.
        /// </summary>
        private void _InitFieldsFromReader(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                this.AttributeValue = DBNull.Value;
            }
            else
            {
                // Attribute values from the reader are always strings, so this branch is taken
                // only when the method is called with a DataRecord.
                if (value is DataRecord)
                {
                    this.AttributeValue = value;
                }
                else
                {
                    if ((string)value == String.Empty) this.AttributeValue = DBNull.Value;
                    else this.AttributeValue = (string)value;
                }
            }
        }

		#endregion
		#region Public members
        internal const String ClassElementName = "explicitAttribute";
		#endregion
    }
}
