using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Represents a list of RecordPeriods
    /// </summary>
    public class RecordPeriodsList : ServiceGateList<RecordPeriodInfo>
    {
        /// <summary>
        /// (PERIODS)
        /// </summary>
        public const string ClassElementName = "PERIODS";
        /// <summary>
        /// (ALTEVO-WebAPI-Period)
        /// </summary>
        public const string RequestHeaderName = "ALTEVO-WebAPI-Period";
        
        internal const string HexStringPrefix = "0x";
        internal const int PeriodArrayLength = 32;
        internal const int PeriodHexStringLength = 64;

        /// <summary>
        /// Writes the PERIODS element.
        /// </summary>
        /// <param name="writer">The xwriter object to write on</param>
        public void Write(XmlWriter writer)
        {
            Write(writer, ClassElementName);
        }

        /// <summary>
        /// Write RecordPeriodInfo list to xml with classElementName
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="classElementName"></param>
        public void Write(XmlWriter writer, string classElementName)
        {
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);

            foreach (var period in this)
                period.Write(writer);

            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }

        /// <summary>
        /// Add a range of details.
        /// </summary>
        /// <param name="recordPeriods"></param>
        public void AddRange(CurrentRecordPeriodsInfoList recordPeriods)
        {
            // Unlike CurrentRecordPeriodsInfoList, this list does no kind check when items are
            // added.
            base.AddRange(recordPeriods);
        }

        internal RecordPeriodsList() { }
        internal RecordPeriodsList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case RecordPeriodInfo.ClassElementName:
                            this.Add(new RecordPeriodInfo(reader));
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, RecordPeriodInfo.ClassElementName);
                            break;
                    }
                }

                reader.ReadEndElement();
            }
        }
    }
}
