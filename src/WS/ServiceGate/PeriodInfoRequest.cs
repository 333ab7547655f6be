/*
 * Request for record period information. The retrieval range travels as attributes of the
 * PERIODINFO root element, and the optional period list and HTTP context travel as child elements.
 * Reading mirrors writing.
 */
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class that represents the Record Period Info Request GateMessage.
    /// </summary>
    public class PeriodInfoRequest : ServiceGateRequest<PeriodInfoResponse>, IRecordPeriodListAccessor
    {
        #region Public

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public const string RootElementName = "PERIODINFO";

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public override string GetRootElementName() { return RootElementName; }

        /// <summary>
        /// List of Record Periods to read.
        /// </summary>
        public RecordPeriodsList RecordPeriodsList { get { return _RecordPeriodsList; } set { _RecordPeriodsList = value; } }

        /// <summary>
        /// Starts non-null and empty, so a request that never sets the list writes no PERIODS
        /// element.
        /// </summary>
        private RecordPeriodsList _RecordPeriodsList = new RecordPeriodsList();

        private PeriodRetrievalRange _RetrievalRange = new PeriodRetrievalRange();


        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
            // Replaces the default range with one built from the root element's include attribute.
            RetrievalRange = new PeriodRetrievalRange(reader);
        }

        internal override void WriteRootAttributes(XmlWriter writer)
        {
            base.WriteRootAttributes(writer);
            // Attributes must be written before any child element, which is why the range is
            // written here and not with the content.
            RetrievalRange.Write(writer);
        }

        internal override void WriteMessageContent(XmlWriter writer)
        {
            // For a null list, Count gives null, and null > 0 is false, so a null list and an
            // empty list both write nothing.
            if (this.RecordPeriodsList?.Count > 0)
            {
                this.RecordPeriodsList.Write(writer);
            }

            if (this.HttpContextInfo != null)
                this.HttpContextInfo.Write(writer);
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            XmlReadingSupport.CheckElement(reader, RootElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                // Loops over the root's children. Each case must move the reader past its element,
                // or the depth never changes.
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case "HTTPCONTEXTINFO":
                            this.HttpContextInfo = new HttpContextInfo(reader);
                            break;
                        case RecordPeriodsList.ClassElementName:
                            this.RecordPeriodsList = new RecordPeriodsList(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader);
                            break;
                    }
                }

                // Consumes the root's end tag, which is reached only when the root had children.
                reader.ReadEndElement();
            }
        }

        #endregion Public
        #region IRecordPeriodListAccessor Members

        /// <summary>
        /// A PeriodInfo new model
        /// </summary>
        public PeriodRetrievalRange RetrievalRange { get { return _RetrievalRange; } set { _RetrievalRange = value; } }


        #endregion




    }
}
