using System;
using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// A collection of ClassInfos.
    /// </summary>
    public sealed class ClassInfoList : ServiceGateList<ClassInfo>
    {
        /// <summary>
        /// Wrapper element name used by the single-argument Write. The reader does not check this
        /// name, only the names of its children.
        /// </summary>
        internal const string ClassElementName = "CLASSINFOS";

        #region Write
        /// <summary>
        /// Write this ClassInfoList
        /// </summary>
        /// <param name="writer"></param>
		public void Write(XmlWriter writer)
        {
            // Delegates to the named overload so the list is written inside a CLASSINFOS element.
            this.Write(writer, ClassElementName);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ClassInfoList()
        {
        }          
        #endregion

        #region Writing
		/// <summary>
		/// Write this ClassInfoList
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="classElementName"></param>
		public void Write(XmlWriter writer, string classElementName)
        {
			// ClassInfos could not be defined as element in original implementation, but could contains ClassInfo elements
			bool needsElement = !String.IsNullOrEmpty(classElementName);

			// A null or empty name writes the ClassInfo elements straight into whatever element is
			// currently open, with no wrapper. The reader still expects a wrapper element around
			// them.
			if (needsElement)
				writer.WriteStartElement(classElementName);
            // Items are written in list order.
            foreach (ClassInfo ci in this)
			{
				ci.Write(writer);
			}
			if (needsElement)
                writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Reads a list whose wrapper start tag is current. Only CLASSINFO children are accepted;
        /// any other name goes to ThrowHelper.
        /// </summary>
        internal ClassInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // Loops over siblings at the first child's depth. Each ClassInfo constructor must
                // leave the reader on the next sibling or on the end tag.
                int depth = reader.Depth;
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case ClassInfo.ClassElementName:
                            this.Add(new ClassInfo(reader));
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
        /// <summary>
        /// Takes the concrete list type for callers.
        /// </summary>
        public void AddRange(ClassInfoList classInfos)
        {
            // The cast is required. Without it, overload resolution picks this same method again
            // and it recurses until the stack overflows.
            this.AddRange((ServiceGateList<ClassInfo>)classInfos);
        }
    }
}
