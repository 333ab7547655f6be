using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Collection of AttributeInfo.
    /// </summary>
    public sealed class AttributeInfoList : ServiceGateList<AttributeInfo>
    {
        /// <summary>
        /// Wrapper name for the single-argument Write. The reader checks only the names of the
        /// children inside it.
        /// </summary>
        internal const string ClassElementName = "ATTRIBUTESINFOS";

        #region Write
        /// <summary>
        /// Write this instance
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
			// Writes the items inside an ATTRIBUTESINFOS wrapper element.
			this.Write(writer, ClassElementName);
		}
        #endregion

        #region Writing
		/// <summary>
		/// Write this instance
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="classElementName"></param>
		public void Write(XmlWriter writer, string classElementName)
        {
			// AttributeInfos could not be defined as element in original implementation, but could contains AttributeInfo elements
			bool needsElement = !String.IsNullOrEmpty(classElementName);

			// With a null or empty name the items are written with no wrapper element, directly
			// into the element that is currently open.
			if (needsElement)
                writer.WriteStartElement(classElementName);
            // Items are written in list order, each as a full ATTRIBUTEINFO element.
            foreach (AttributeInfo ai in this)
            {
                ai.Write(writer);
            }
            if (needsElement)
				writer.WriteEndElement();
        }
        #endregion
        /// <summary>
        /// Typed entry point for appending another list of the same kind.
        /// </summary>
        public void AddRange(AttributeInfoList attributeInfos)
        {
            // The cast selects the base overload. Without it this method would call itself and
            // never return.
            this.AddRange((ServiceGateList<AttributeInfo>)attributeInfos);
        }
        #region Private (internal) constructor

        // To make sure only the client can create instances of this class
        internal AttributeInfoList() { }

        /// <summary>
        /// Reads ATTRIBUTEINFO children from a wrapper element whose start tag is current. Any
        /// other child name goes to ThrowHelper.
        /// </summary>
        internal AttributeInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Each AttributeInfo constructor must advance the reader past its element, or this
                // loop never ends.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case AttributeInfo.ClassElementName:
                            this.Add(new AttributeInfo(reader));
                            break;

                        default:
                            ThrowHelper.UnexpectedElement(reader, "column");
                            break;
                    }
                }

                // Read end of this element
                reader.ReadEndElement();
            }
        }
        #endregion
    }
}
