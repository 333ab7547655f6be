using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// A collection of RelationInfos for list of relations in LEFT direction.
    /// It points to next entry from this entry.
    /// </summary>
    public sealed class RelationLeftInfoList : ServiceGateList<RelationInfo>
    {
        /// <summary>
        /// Wrapper name for the single-argument Write. The reader checks only the names of the
        /// children inside it.
        /// </summary>
        internal const string ClassElementName = "RELATIONSLEFTINFOS";

        #region Write
        /// <summary>
        /// Write this RelationLeftInfoList
        /// </summary>
        /// <param name="writer"></param>
		public void Write(XmlWriter writer)
        {
			// Writes the items inside a RELATIONSLEFTINFOS wrapper element.
			this.Write(writer, ClassElementName);
		}
        #endregion

        #region Writing
		/// <summary>
		/// Write this RelationLeftInfoList
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="classElementName"></param>
		public void Write(XmlWriter writer, string classElementName)
        {
			// RelationInfos could not be defined as element in original implementation, but could contains RelationInfo elements
			bool needsElement = !String.IsNullOrEmpty(classElementName);

			// A null or empty name writes the RelationInfo elements with no wrapper, directly into
			// the element that is currently open.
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

        #region Adding
        /// <summary>
        /// Typed overload for appending another left-relation list.
        /// </summary>
        public void AddRange(RelationLeftInfoList relationInfos)
        {
            // The cast picks the base overload. Without it this method would call itself
            // endlessly.
            this.AddRange((ServiceGateList<RelationInfo>)relationInfos);
        }
        #endregion
        #region Private (internal) constructor

        // To make sure only the client can create instances of this class
        internal RelationLeftInfoList() { }

        /// <summary>
        /// Reads RELATIONINFO children from a wrapper element whose start tag is current. Any other
        /// name goes to ThrowHelper.
        /// </summary>
        internal RelationLeftInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Each RelationInfo constructor must advance the reader past its element for this
                // loop to end.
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
