/*
 * Holds which period data a request includes, defaulting to All. It travels as an optional include
 * attribute on the request's root element.
 */
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Period Data Scope
    /// </summary>
    public sealed class PeriodRetrievalRange
    {
        private PeriodDataScope _Include;
        /// <summary>
        /// Include
        /// </summary>
        public PeriodDataScope Include
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _Include; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _Include = value; }
        }


        /// <summary>
        /// Construct object.
        /// </summary>
        public PeriodRetrievalRange()
        {
            // Reset sets the one default value, so every new range starts at All.
            this.Reset();
        }

        /// <summary>
        /// Resets all property values to their defaults.
        /// </summary>
        public void Reset()
        {
            this.Include = PeriodDataScope.All;
        }

        internal void Write(System.Xml.XmlWriter writer)
        {
            // Example: with Include set to All nothing is written; any other value writes an
            // include attribute.
            if(Include!=PeriodDataScope.All)
                writer.WriteAttributeString("include", XmlGateConvert.FromPeriodDataScope(Include));
        }

        internal PeriodRetrievalRange(System.Xml.XmlReader reader)
        {
            // The attribute value, which is null when the attribute is absent, is passed unchanged
            // to ToPeriodDataScope.
            this.Include = XmlGateConvert.ToPeriodDataScope(reader.GetAttribute("include"));
        }
    }

}
