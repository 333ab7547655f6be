/*
 * Holds index incidences together with the total slot count, which travels as the totalIndexCount
 * attribute, and expands them into one array in which each slot holds the item of the incidence
 * covering it.
 */
using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// A base class for lists of classes on which apply indexes.
    /// </summary>
    /// <typeparam name="TIncidence"></typeparam>
    /// <typeparam name="TItem"></typeparam>
    public abstract class EntityIndexIncidenceList<TIncidence, TItem> : EntityList<TIncidence>
        where TIncidence : EntityIndexIncidence<TItem>, IXmlEntity, new()
        where TItem : IXmlEntity, new()
    {
        /// <summary>
        /// -1 marks a count that was never set or read; CreateFullArray refuses to run until it is
        /// replaced.
        /// </summary>
        private int _TotalIndexCount = -1;

        public int TotalIndexCount
        {
            get { return _TotalIndexCount; }
            set { _TotalIndexCount = value; }
        }

        internal TItem[] CreateFullArray()
        {
            if (_TotalIndexCount == -1)
                throw new ServiceGateException("TotalIndexCount not initialized.");

            if (_TotalIndexCount < 0)
                throw new ServiceGateException(String.Format("Invalid TotalIndexCount {0}.", _TotalIndexCount));

            TItem[] result = new TItem[TotalIndexCount];

            // Incidences fill in list order, so where two cover the same slot the later one wins;
            // slots nobody covers keep default(TItem).
            foreach (TIncidence item in this)
            {
                item.Fill(result);
            }

            return result;
        }

        internal override void WriteAttributes(XmlWriter writer)
        {
            base.WriteAttributes(writer);
            writer.WriteAttributeString("totalIndexCount", TotalIndexCount.ToString());
        }

        internal override void ReadAttributes(XmlReader reader)
        {
            base.ReadAttributes(reader);
            // The attribute is required: when it is absent, GetAttribute gives null and
            // Int32.Parse throws.
            TotalIndexCount = Int32.Parse(reader.GetAttribute("totalIndexCount"));
        }
    }
}
