/*
 * Reads and writes the position data used by index incidences. IndexList keeps its integers in one
 * comma-separated text element, while IndexRange is a single element with inclusive bounds in its
 * lowerBound and upperBound attributes. Each type checks on reading the same element name it
 * writes.
 */
using System.Xml;
using System;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// List of <seealso cref="MERGE/SOURCE/DATA/SEASON/INDEXES/"/> elements
    /// that are comma delimited. 
    /// </summary>
    public class IndexList : ServiceGateList<int>
    {
        internal const string ClassElementName = "indexes";

        public void Write(XmlWriter writer)
        {
            // Written through ToString(","), the same separator the reader splits on, so the
            // values 3, 5, 8 become the text 3,5,8.
            writer.WriteElementString(IndexList.ClassElementName, ToString(","));
        }

        public IndexList(XmlReader reader)
            : this()
        { 
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            string strIndexes = XmlReadingSupport.ReadText(reader, null);
            // Empty or missing text leaves the list empty. Otherwise each comma-separated piece
            // goes through Int32.Parse, so "3,5,8" gives 3, 5 and 8, and the empty piece in "3,,8"
            // throws.
            if (!String.IsNullOrEmpty(strIndexes))
            {
                string[] indexes = strIndexes.Split(new char[] { ',' });
                foreach (var item in indexes)
                {   
                    Add(Int32.Parse(item));
                }
            }
        }

        public IndexList()
        {
        }
    }

    /// <summary>
    /// <seealso cref="MERGE/SOURCE/DATA/SEASON/RANGES/"/> element.
    /// </summary>
    public struct IndexRange : IXmlEntity
    {   
        internal const string ClassElementName = "range";

        private int _LowerBound;
        private int _UpperBound;

        public string GetClassElementName()
        {
            return ClassElementName;
        }

        public int LowerBound
        {
            get { return _LowerBound; }
            set { _LowerBound = value; }
        }

        public int UpperBound
        {
            get { return _UpperBound; }
            set { _UpperBound = value; }
        }  

        /// <summary>
        /// Writes all record element properties to given writer.
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);
            writer.WriteAttributeString("lowerBound", LowerBound.ToString());
            writer.WriteAttributeString("upperBound", UpperBound.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads properties of record element.
        /// </summary>
        /// <param name="reader"></param>
        public void Read(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, this.GetClassElementName());
                                   
            // A missing or empty attribute sets its bound to 0, so a range with neither attribute
            // is 0-0 and covers slot 0.
            string value_lower = reader.GetAttribute("lowerBound");
            if (!String.IsNullOrEmpty(value_lower))
                LowerBound = Int32.Parse(value_lower);
            else
                LowerBound = 0;
            
            string value_upper = reader.GetAttribute("upperBound");
            if (!String.IsNullOrEmpty(value_upper))
                UpperBound = Int32.Parse(value_upper);
            else
                UpperBound = 0;
                        
            // Both attributes are read while the reader is still on the start tag, before it is
            // moved past the element.
            XmlReadingSupport.SkipCurrentElement(reader);
        }

        public IndexRange(int lowerBound, int upperBound)
        {
            _LowerBound = lowerBound;
            _UpperBound = upperBound;
        }
    }
}
