/*
 * Pairs one XML entity with the array positions it occupies, given as single indexes and as
 * inclusive lower/upper ranges. Read accepts the item, the indexes element and the ranges element
 * as children in any order, and Write emits indexes, ranges, then the item. Fill later copies the
 * item into every listed slot of an array whose size is set by the owning list.
 */
using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    public abstract class EntityIndexIncidence<T> : IXmlEntity where T : IXmlEntity, new() 
    {
        private T _Item;
        private IndexRangeList _IndexRanges;
        private IndexList _Indexes;

        /// <summary>
        /// Subclasses supply the wrapper element name; Read checks it on entry and Write opens it.
        /// </summary>
        public abstract string GetClassElementName();

        public EntityIndexIncidence(T item)
        {
            this.Item = item;
        }

        public T Item
        {
            get { return _Item; }
            set { _Item = value; }
        }

        public IndexRangeList IndexRanges
        {
            get { return _IndexRanges; }
            set { _IndexRanges = value; }
        }

        public IndexList Indexes
        {
            get { return _Indexes; }
            set { _Indexes = value; }
        }

        public void Read(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, GetClassElementName());

            // With no child elements, Item becomes default(T), while Indexes and IndexRanges keep
            // whatever they already held.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                // The loop runs while the reader stays at the children's depth. Each child reader
                // must leave it on the next sibling or on the parent's end tag, whose shallower
                // depth ends the loop before ReadEndElement consumes that tag.
                int parentDepth = reader.Depth;
                T newItem = new T();
                string itemElementName = newItem.GetClassElementName();

                while (reader.Depth == parentDepth)
                {
                    if (reader.Name == itemElementName)
                    {
                        newItem.Read(reader);
                        this.Item = newItem;
                    }
                    else if (reader.Name == IndexList.ClassElementName)
                    {  
                        Indexes = new IndexList(reader);
                    }
                    else if (reader.Name == IndexRangeList.ClassElementName)
                    {
                        IndexRanges = new IndexRangeList();
                        IndexRanges.Read(reader);
                    }
                    else
                        ThrowHelper.UnexpectedElement(reader, itemElementName, IndexList.ClassElementName, IndexRangeList.ClassElementName);
                }

                reader.ReadEndElement();
            }
            else
                Item = default(T);
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(GetClassElementName());

            if (Indexes != null)
                Indexes.Write(writer);
            if (IndexRanges != null)
                IndexRanges.Write(writer);
            if (Item != null)
                Item.Write(writer);

            writer.WriteEndElement(); // GetClassElementName()
        }

        // Must be parameterless.
        public EntityIndexIncidence()
        {
        }

        internal void Fill(T[] fullArray)
        {
            if (IndexRanges != null)
            {
                foreach (var range in IndexRanges)
                {
                    // Only a range that is not inverted is bounds-checked; with LowerBound above
                    // UpperBound, both the check and the loop are skipped, so nothing is written.
                    // Example on a 5-slot array: range 1-3 fills slots 1, 2 and 3, range 2-6
                    // throws, and range 4-1 writes nothing.
                    if (range.LowerBound <= range.UpperBound &&
                        (range.LowerBound < 0 || range.UpperBound >= fullArray.Length))
                        throw new ServiceGateException(String.Format("Index range {0}-{1} is outside of 0-{2}.", range.LowerBound, range.UpperBound, fullArray.Length - 1));

                    for (int i = range.LowerBound; i <= range.UpperBound; i++)
                    {
                        fullArray[i] = Item;
                    }
                }
            }

            if (Indexes != null)
            {
                foreach (var index in Indexes)
                {
                    // Each index must lie in 0 to Length-1; index 5 on a 5-slot array throws.
                    if (index < 0 || index >= fullArray.Length)
                        throw new ServiceGateException(String.Format("Index {0} is outside of 0-{1}.", index, fullArray.Length - 1));

                    fullArray[index] = Item;
                }
            }
        }
    }
}
