using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// List of <seealso cref="MERGE/DATA/"/> elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class EntityList<T> : ServiceGateList<T>, IXmlEntity
        where T : IXmlEntity, new()
    {
        public abstract string GetClassElementName();

        /// <summary>
        /// Writes all <seealso cref="MERGE/DATA/"/> elements to writer.
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(GetClassElementName());
            // Attributes must be written before any child element, so this call comes right after
            // the start element.
            WriteAttributes(writer);
            foreach (T record in this)
                record.Write(writer);
            writer.WriteEndElement(); // GetClassElementName()
        }

        internal virtual void WriteAttributes(XmlWriter writer)
        {
        }

        public void Read(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, this.GetClassElementName());

            // Clear this list:
            Clear();

            ReadAttributes(reader);

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {               
                int parentDepth = reader.Depth;
				T defaultRecord = new T();
                string entityElementName = defaultRecord.GetClassElementName();
                bool first = true;

                // The loop ends once the reader leaves the child depth. Each entity's Read must
                // consume its own element, or the loop never ends.
                while (reader.Depth == parentDepth)
                {
                    if (reader.Name == entityElementName)
                    {
                        // Don't create new instance for the first element, because it
                        // was already created for things like element name.
                        T entity = first ? defaultRecord : new T();
                        entity.Read(reader);
                        Add(entity);
                    }
                    else
                    {
                        // Any child whose name is not the entity element name is rejected.
                        ThrowHelper.UnexpectedElement(reader, entityElementName);
                    }

                    first = false;
                }

                reader.ReadEndElement();
            }
        }

        internal virtual void ReadAttributes(XmlReader reader)
        {
        }
    }
}
