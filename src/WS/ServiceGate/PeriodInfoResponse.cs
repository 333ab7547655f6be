/*
 * Response to a period info request, carrying four lists of RecordPeriodInfo. Each list is written
 * and read as its own wrapper element under PERIODINFORESULT, and a failure response carries only
 * the error. All four list types share the Add and AddRange of CurrentRecordPeriodsInfoList, which
 * reject any Kind other than Calendar or Accounting, except in the two custom lists. Reading goes
 * through Add, so the same check applies to parsed XML.
 */
using System.Xml;
using System.Linq;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Class that represents the Record Period Info Response GateMessage.
    /// </summary>
    public class PeriodInfoResponse : ServiceGateResponse
    {
        #region Public

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public const string RootElementName = "PERIODINFORESULT";

        /// <summary>
        /// Returns the name of the element which identifies the message.
        /// </summary>
        public override string GetRootElementName() { return RootElementName; }

        /// <summary>
        /// Response CurrentRecordPeriodsInfo list
        /// </summary>
        public CurrentRecordPeriodsInfoList CurrentRecordPeriodsInfoList { get { return _CurrentRecordPeriodsInfoList; } set { _CurrentRecordPeriodsInfoList = value; } }
        /// <summary>
        /// Response CurrentCustomRecordPeriodsInfo list
        /// </summary>
        public CurrentCustomRecordPeriodsInfoList CurrentCustomRecordPeriodsInfoList { get { return _CurrentCustomRecordPeriodsInfoList; } set { _CurrentCustomRecordPeriodsInfoList = value; } }
        /// <summary>
        /// Response CustomRecordPeriodsInfo list
        /// </summary>
        public CustomRecordPeriodsInfoList CustomRecordPeriodsInfoList { get { return _CustomRecordPeriodsInfoList; } set { _CustomRecordPeriodsInfoList = value; } }
        /// <summary>
        /// Response RecordPeriodsInfo list
        /// </summary>
        public RecordPeriodsInfoList RecordPeriodsInfoList { get { return _RecordPeriodsInfoList; } set { _RecordPeriodsInfoList = value; } }


        /// <summary>
        /// The response has no root attributes of its own; both root attribute overrides only defer
        /// to the base.
        /// </summary>
        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
        }

        internal override void WriteRootAttributes(XmlWriter writer)
        {
            base.WriteRootAttributes(writer);
        }



        internal override void WriteMessageContent(XmlWriter writer)
        {
            // A failure response writes only the error, whatever the lists hold.
            if (State == ResponseState.Failure)
            {
                WriteError(writer);
                return;
            }
            // Empty lists are left out entirely. Count is read directly, so each list must be
            // non-null by the time the response is written.
            if (this.CurrentRecordPeriodsInfoList.Count > 0)
            {
                // Writes the wrapper and its items by hand, which gives the same output as the
                // list's own Write. The output order is current, current custom, record periods,
                // then custom; the reader accepts the lists in any order.
                writer.WriteStartElement(CurrentRecordPeriodsInfoList.ClassElementName);
                foreach (var oItem in this.CurrentRecordPeriodsInfoList)
                {
                    oItem.Write(writer);
                }
                writer.WriteEndElement();
            }

            if (this.CurrentCustomRecordPeriodsInfoList.Count > 0)
            {
                // ClassElementName here is the hiding constant of
                // CurrentCustomRecordPeriodsInfoList, "CURRENTCUSTOMRECORDPERIODSINFOS", not the
                // base constant.
                writer.WriteStartElement(CurrentCustomRecordPeriodsInfoList.ClassElementName);
                foreach (var oItem in this.CurrentCustomRecordPeriodsInfoList)
                {
                    oItem.Write(writer);
                }
                writer.WriteEndElement();
            }

            // This list type is not exempt from the Kind check, so every item written here was
            // Calendar or Accounting when it was added.
            if (this.RecordPeriodsInfoList.Count > 0)
            {
                writer.WriteStartElement(RecordPeriodsInfoList.ClassElementName);
                foreach (var oItem in this.RecordPeriodsInfoList)
                {
                    oItem.Write(writer);
                }
                writer.WriteEndElement();
            }

            // Custom periods are written last, and their items may carry any Kind, since this list
            // skips the check.
            if (this.CustomRecordPeriodsInfoList.Count > 0)
            {
                writer.WriteStartElement(CustomRecordPeriodsInfoList.ClassElementName);
                foreach (var oItem in this.CustomRecordPeriodsInfoList)
                {
                    oItem.Write(writer);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Lists that are absent from the XML keep their previous value, which is empty for a new
        /// response. Any unknown child element is skipped.
        /// </summary>
        internal override void ReadMessageContent(XmlReader reader)
        {
            // When State is Failure, the content is read as an error and all four lists keep their
            // earlier values.
            if (State == ResponseState.Failure)
            {
                ReadFailureMessage(reader);
                return;
            }
            // With no child elements nothing is read, so a successful response that has no lists
            // ends up with four empty lists.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                // Children may come in any order. Each list constructor consumes its whole wrapper
                // element, and that is what moves the reader on to the next child.
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case CurrentRecordPeriodsInfoList.ClassElementName:
                            // A second element with the same name replaces the earlier list; it is
                            // not merged into it.
                            this.CurrentRecordPeriodsInfoList = new CurrentRecordPeriodsInfoList(reader);
                            break;
                        case CurrentCustomRecordPeriodsInfoList.ClassElementName:
                            this.CurrentCustomRecordPeriodsInfoList = new CurrentCustomRecordPeriodsInfoList(reader);
                            break;
                        case RecordPeriodsInfoList.ClassElementName:
                            // Items read here go through the Kind check. For example, a Kind of
                            // "accounting" is accepted because the comparison ignores case, while
                            // any word other than Calendar or Accounting throws
                            // ServiceGateException.
                            this.RecordPeriodsInfoList = new RecordPeriodsInfoList(reader);
                            break;
                        case CustomRecordPeriodsInfoList.ClassElementName:
                            // This list has no Kind check, so any Kind read from the XML is kept.
                            this.CustomRecordPeriodsInfoList = new CustomRecordPeriodsInfoList(reader);
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader);
                            break;
                    }
                }

                // Consumes the end tag of PERIODINFORESULT.
                reader.ReadEndElement();
            }

        }

        #endregion Public
        #region Private

        /// <summary>
        /// All four lists start empty and non-null, and the Count checks in WriteMessageContent
        /// rely on that.
        /// </summary>
        private CurrentRecordPeriodsInfoList _CurrentRecordPeriodsInfoList = new CurrentRecordPeriodsInfoList();
        private CurrentCustomRecordPeriodsInfoList _CurrentCustomRecordPeriodsInfoList = new CurrentCustomRecordPeriodsInfoList();
        private CustomRecordPeriodsInfoList _CustomRecordPeriodsInfoList = new CustomRecordPeriodsInfoList();
        private RecordPeriodsInfoList _RecordPeriodsInfoList = new RecordPeriodsInfoList();
        #endregion Private
    }

    /// <summary>
    /// Record Period Info
    /// </summary>
    public sealed class RecordPeriodInfo
    {
        /// <summary>
        /// Construct object.
        /// </summary>
        public RecordPeriodInfo() { }

        /// <summary>
        /// (RECORDPERIODINFO)
        /// </summary>
        internal const string ClassElementName = "RECORDPERIODINFO";


        /// <summary>
        /// Reads the six attributes of a RECORDPERIODINFO element. Kind stays a plain string, so
        /// nothing is validated here; the list that receives the item decides.
        /// </summary>
        internal RecordPeriodInfo(XmlReader reader)
        {
            this.Reference = XmlGateConvert.ToString(reader.GetAttribute("Reference"));
            this.Name = XmlGateConvert.ToString(reader.GetAttribute("Name"));
            this.RecordPeriod = XmlGateConvert.ToString(reader.GetAttribute("RecordPeriod"));
            // A missing Kind falls back to the name of PeriodKind.Calendar, so an element without
            // Kind passes the list check.
            this.Kind = XmlGateConvert.ToString(reader.GetAttribute("Kind"), PeriodKind.Calendar.ToString());
            // A missing Start or End leaves the value null instead of a default date.
            this.Start = XmlGateConvert.ToNullableDateTime(reader.GetAttribute("Start"), default(System.DateTime?));
            this.End = XmlGateConvert.ToNullableDateTime(reader.GetAttribute("End"), default(System.DateTime?));

            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                // No child elements are read: the switch has only a default case, so any child
                // is skipped.
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        default:
                            ThrowHelper.UnexpectedElement(reader, ClassElementName);
                            break;
                    }
                }

                // Consumes the end tag only when the element had children.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Write RecordPeriodInfo class to xml
        /// </summary>
        /// <param name="writer"></param>
        public void Write(XmlWriter writer)
        {
            // Writes an element with no content, and all six attributes are always emitted through
            // WriteRecordPeriodAttributes.
            writer.WriteStartElement(ClassElementName);
            WriteRecordPeriodAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Kept separate from Write so that the same six attributes can be put on an element the
        /// caller has already started.
        /// </summary>
        internal void WriteRecordPeriodAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("Reference", XmlGateConvert.ToString(this.Reference));
            writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.Name));
            writer.WriteAttributeString("RecordPeriod", XmlGateConvert.ToString(this.RecordPeriod));
            // Kind is written as stored; only the list Add methods check it.
            writer.WriteAttributeString("Kind", XmlGateConvert.ToString(this.Kind));
            writer.WriteAttributeString("Start", XmlGateConvert.ToString(this.Start));
            writer.WriteAttributeString("End", XmlGateConvert.ToString(this.End));

        }

        #region Public

        /// <summary>
        /// RecordPeriod reference. It's composed by PeriodKind and a mask with ShowFilled, etc.
        /// </summary>
        public string Reference { get; set; }
        /// <summary>
        /// RecordPeriod Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Period without PeriodKind and mask.
        /// </summary>
        public string RecordPeriod { get; set; }
        /// <summary>
        /// Kind is Calendar or Accounting.
        /// </summary>
        public string Kind { get; set; }
        /// <summary>
        /// Begin date
        /// </summary>
        public System.DateTime? Start { get; set; }
        /// <summary>
        /// End date
        /// </summary>
        public System.DateTime? End { get; set; }
        #endregion Public
    }

    /// <summary>
    /// Generic class for the Current Record Period Info List
    /// </summary>
    public class CurrentRecordPeriodsInfoList : ServiceGateList<RecordPeriodInfo>
    {
        /// <summary>
        /// Class element name.
        /// </summary>
        public const string ClassElementName = "CURRENTRECORDPERIODSINFOS";

        /// <summary>
        /// Writes the CURRENTRECORDPERIODSINFOS element.
        /// </summary>
        /// <param name="writer">The XmlWriter object to write on</param>
        public void Write(XmlWriter writer)
        {
            // Write is not virtual. The derived lists hide it with new, so calling Write through a
            // CurrentRecordPeriodsInfoList reference always uses "CURRENTRECORDPERIODSINFOS",
            // whatever the actual list type.
            Write(writer, ClassElementName);
        }

        /// <summary>
        /// Write RecordPeriodInfo list to xml with classElementName
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="classElementName"></param>
        public void Write(XmlWriter writer, string classElementName)
        {
            // A null or empty name writes the items bare, with no wrapper element.
            if (!string.IsNullOrEmpty(classElementName)) writer.WriteStartElement(classElementName);

            foreach (var record in this)
                record.Write(writer);

            if (!string.IsNullOrEmpty(classElementName)) writer.WriteEndElement();
        }

        /// <summary>
        /// Add a range of fields.
        /// </summary>
        /// <param name="recordPeriods">CurrentRecordPeriodInfoList that contain sorted fields or not.</param>
        public void AddRange(CurrentRecordPeriodsInfoList recordPeriods)
        {
            // Widening to IEnumerable makes the call bind to the overriding AddRange below instead
            // of back to this overload, which would call itself.
            System.Collections.Generic.IEnumerable<RecordPeriodInfo> periods = recordPeriods;
            AddRange(periods);
        }

        /// <summary>
        /// Adds a range of record periods to the list.
        /// </summary>
        /// <param name="recordPeriods">The record periods to be added.</param>
        /// <exception cref="ServiceGateException">If a record period has a kind other than Calendar or Accounting.</exception>
        public override void AddRange(System.Collections.Generic.IEnumerable<RecordPeriodInfo> recordPeriods)
        {
            // The exemption is decided by runtime type: CurrentCustomRecordPeriodsInfoList and
            // CustomRecordPeriodsInfoList skip the check, while this class and
            // RecordPeriodsInfoList keep it.
            if (!(this is CurrentCustomRecordPeriodsInfoList || this is CustomRecordPeriodsInfoList))
            {
                // Kind must equal "Calendar" or "Accounting", ignoring case, and a null Kind
                // matches neither, so it counts as invalid. A null argument skips the check and is
                // passed to the base unchanged.
                var invalidPeriodKind = recordPeriods?.FirstOrDefault(p => !PeriodKind.Calendar.ToString().Equals(p.Kind, System.StringComparison.OrdinalIgnoreCase) && !PeriodKind.Accounting.ToString().Equals(p.Kind, System.StringComparison.OrdinalIgnoreCase));
                if (invalidPeriodKind != null)
                {
                    // The whole range is checked before anything is added, so one bad period
                    // leaves the list unchanged.
                    throw new ServiceGateException("Period kind " + invalidPeriodKind.Kind + " is not valid. Just " + PeriodKind.Calendar.ToString() + " and " + PeriodKind.Accounting.ToString() + " values are allowed.");
                }
            }
            base.AddRange(recordPeriods);
        }

        /// <summary>
        /// Add a field, checking its validity.
        /// </summary>
        /// <param name="recordPeriodInfo">The record period to add</param>
        public override void Add(RecordPeriodInfo recordPeriodInfo)
        {
            if (!(this is CurrentCustomRecordPeriodsInfoList || this is CustomRecordPeriodsInfoList))
            {
                // Applies the same rule as AddRange to a single period, and also compares
                // case-insensitively.
                if (!PeriodKind.Calendar.ToString().Equals(recordPeriodInfo?.Kind, System.StringComparison.OrdinalIgnoreCase) && !PeriodKind.Accounting.ToString().Equals(recordPeriodInfo?.Kind, System.StringComparison.OrdinalIgnoreCase))
                    throw new ServiceGateException("Period kind " + recordPeriodInfo.Kind + " is not valid. Just " + PeriodKind.Calendar.ToString() + " and " + PeriodKind.Accounting.ToString() + " values are allowed.");
            }

            base.Add(recordPeriodInfo);
        }

        /// <summary>
        /// These constructors are internal, so code outside the assembly cannot create these lists
        /// itself.
        /// </summary>
        internal CurrentRecordPeriodsInfoList() { }
        /// <summary>
        /// Used when reading. Items go through Add, so the Kind check applies to parsed elements
        /// too.
        /// </summary>
        internal CurrentRecordPeriodsInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case RecordPeriodInfo.ClassElementName:
                            // Example: an item whose Kind is "Calendar", or whose Kind was missing
                            // and read as Calendar's name, is accepted here.
                            this.Add(new RecordPeriodInfo(reader));
                            break;
                        default:
                            ThrowHelper.UnexpectedElement(reader, RecordPeriodInfo.ClassElementName);
                            break;
                    }
                }

                // Consumes the wrapper's end tag when the wrapper had children.
                reader.ReadEndElement();
            }
        }
    }

    /// <summary>
    /// Generic class for the Current Custom Record Period Info List
    /// </summary>
    public class CurrentCustomRecordPeriodsInfoList : CurrentRecordPeriodsInfoList
    {
        /// <summary>
        /// Class element name.
        /// </summary>
        public new const string ClassElementName = "CURRENTCUSTOMRECORDPERIODSINFOS";

        /// <summary>Writes the CURRENTCUSTOMRECORDPERIODSINFOS element.</summary>
        public new void Write(XmlWriter writer) => Write(writer, ClassElementName);

        /// <summary>
        /// Chains to the base parameterless constructor, so the list starts empty.
        /// </summary>
        internal CurrentCustomRecordPeriodsInfoList() : base() { }
        /// <summary>
        /// Repeats the base reading loop. The base reader constructor is not chained; only the
        /// parameterless one runs first.
        /// </summary>
        internal CurrentCustomRecordPeriodsInfoList(XmlReader reader)
        {
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int parentDepth = reader.Depth;
                while (reader.Depth == parentDepth)
                {
                    switch (reader.Name)
                    {
                        case RecordPeriodInfo.ClassElementName:
                            // Add runs the shared override, which skips the Kind check for this
                            // type, so an item of any Kind is accepted.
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

    /// <summary>
    /// Generic class for the Custom Record Period Info List
    /// </summary>
    public class CustomRecordPeriodsInfoList : CurrentRecordPeriodsInfoList
    {
        /// <summary>
        /// Class element name.
        /// </summary>
        public new const string ClassElementName = "CUSTOMRECORDPERIODSINFOS";

        /// <summary>Writes the CUSTOMRECORDPERIODSINFOS element.</summary>
        public new void Write(XmlWriter writer) => Write(writer, ClassElementName);

        internal CustomRecordPeriodsInfoList() : base() { }
        /// <summary>
        /// Same reading loop as the other lists, and items of any Kind are accepted here as well.
        /// </summary>
        internal CustomRecordPeriodsInfoList(XmlReader reader)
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

    /// <summary>
    /// Generic class for the Record Period Info List
    /// </summary>
    public class RecordPeriodsInfoList : CurrentRecordPeriodsInfoList
    {
        /// <summary>
        /// Class element name.
        /// </summary>
        public new const string ClassElementName = "RECORDPERIODSINFOS";

        /// <summary>Writes the RECORDPERIODSINFOS element.</summary>
        public new void Write(XmlWriter writer) => Write(writer, ClassElementName);

        internal RecordPeriodsInfoList() : base() { }
        /// <summary>
        /// Same reading loop, but this type is not exempt, so Add throws ServiceGateException for a
        /// Kind other than Calendar or Accounting.
        /// </summary>
        internal RecordPeriodsInfoList(XmlReader reader)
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
