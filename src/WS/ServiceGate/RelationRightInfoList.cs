using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Kolekce objektů RelationInfo pro seznam vazeb ve směru vpravo
    /// </summary>
    public sealed class RelationRightInfoList : ServiceGateList<RelationInfo>
    {
        /// <summary>
        /// Wrapper name for the single-argument Write. The reader checks only the names of the
        /// children inside it.
        /// </summary>
        internal const string ClassElementName = "RELATIONSRIGHTINFOS";

        #region Write
        /// <summary>
        /// Write this instance
        /// </summary>
        /// <param name="writer"></param>
		public void Write(XmlWriter writer)
        {
			// Writes the items inside a RELATIONSRIGHTINFOS wrapper element.
			this.Write(writer, ClassElementName);
		}
        #endregion
        #region Adding
        /// <summary>
        /// Typed overload for appending another right-relation list.
        /// </summary>
        public void AddRange(RelationRightInfoList relationInfos)
        {
            // The cast is required to reach the base overload. Otherwise this method recurses into
            // itself.
            this.AddRange((ServiceGateList<RelationInfo>)relationInfos);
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
			// RelationInfos could not be defined as element in original implementation, but could contains RelationInfo elements
			bool needsElement = !String.IsNullOrEmpty(classElementName);

			// A null or empty name omits the wrapper, so the items go directly into the element
			// that is currently open.
			if (needsElement)
                writer.WriteStartElement(classElementName);
            // Items are written in list order.
            foreach (RelationInfo ri in this)
			{
				ri.Write(writer);
			}
			if (needsElement)
                writer.WriteEndElement();
        }
        #endregion
        #region Private (internal) constructor

        // To make sure only the client can create instances of this class
        internal RelationRightInfoList() { }

        /// <summary>
        /// Reads RELATIONINFO children from a wrapper element whose start tag is current. Any other
        /// name goes to ThrowHelper.
        /// </summary>
        internal RelationRightInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Each RelationInfo constructor must move the reader to the next sibling or to the
                // end tag, or this loop never ends.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case RelationInfo.ClassElementName:
                            this.Add(new RelationInfo(reader));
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
