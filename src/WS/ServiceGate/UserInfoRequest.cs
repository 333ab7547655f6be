/*
 * Serialises a user-info request and its response to and from XML. The request writes an optional
 * include element and optional HTTP context info, and reads them back in any order. The response
 * writes a USERINFO element carrying nine user attributes plus an optional include child, or an
 * error block when State is Failure. ReadMessageContent mirrors WriteMessageContent: it checks
 * State first, then expects USERINFO as the first child, reads its attributes by name, and then
 * parses any child elements.
 */
using System;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// gets ServiceGate session user info
    /// </summary>
    public class UserInfoResponse : ServiceGateResponse
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "USERINFORESULT";

        /// <summary>
        /// When set, this is written inside USERINFO after the attributes. When null, no include
        /// element appears in the output.
        /// </summary>
        private Include _Include;

        /// <summary>
        /// Returns the root element name.
        /// </summary>
        /// <returns></returns>
        public override String GetRootElementName()
        {
            return RootElementName;
        }

        /// <summary>
        /// ID of user
        /// </summary>
        public String UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        /// <summary>
        /// name of user
        /// </summary>
        public String UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// login of user
        /// </summary>
        public String UserLogin
        {
            get { return _UserLogin; }
            set { _UserLogin = value; }
        }
        /// <summary>
        /// RoleName
        /// </summary>
        public string SystemRole
        {
            get { return _SystemRole; }
            set { _SystemRole = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public string GivenName
        {
            get { return _GivenName; }
            set { _GivenName = value; }
        }
        public string Surname
        {
            get { return _Surname; }
            set { _Surname = value; }
        }
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Gets and sets the optional XML string specifying what additional informations should be included in the XML result.
        /// If this property has a null vale then no additional informations are included.
        /// The main enclosing element in this XML string should be "include".
        /// </summary>
        public Include Include
        {
            get { return _Include; }
            set { _Include = value; }
        }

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
            // On failure the error block replaces USERINFO entirely. ReadMessageContent applies
            // the same State check, so the two sides stay symmetric.
            if (this.State == ResponseState.Failure)
            {
                this.WriteError(writer);
                return;
            }
            writer.WriteStartElement("USERINFO");
            // Attributes are looked up by name on reading, so their order here need not match the
            // order in ReadMessageContent.
            writer.WriteAttributeString("userId", XmlGateConvert.ToString(UserId));
            writer.WriteAttributeString("userLogin", XmlGateConvert.ToString(UserLogin));
            writer.WriteAttributeString("userName", XmlGateConvert.ToString(UserName));
            writer.WriteAttributeString("name", XmlGateConvert.ToString(Name));
            writer.WriteAttributeString("systemRole", XmlGateConvert.ToString(SystemRole));
            writer.WriteAttributeString("email", XmlGateConvert.ToString(Email));
            writer.WriteAttributeString("givenName", XmlGateConvert.ToString(GivenName));
            writer.WriteAttributeString("surname", XmlGateConvert.ToString(Surname));
            writer.WriteAttributeString("version", XmlGateConvert.ToString(Version));
            // Include must follow every WriteAttributeString call, because XmlWriter accepts
            // attributes only before an element's content starts.
            if (this.Include != null) this.Include.Write(writer);
            writer.WriteEndElement();
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            if (this.State == ResponseState.Failure)
            {
                this.ReadFailureMessage(reader);
                return;
            }
            // This moves onto the first child element of the root. CheckElement then rejects
            // anything whose name is not USERINFO.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                XmlReadingSupport.CheckElement(reader, "USERINFO");
                UserId = XmlGateConvert.ToString(reader.GetAttribute("userId"));
                UserName = XmlGateConvert.ToString(reader.GetAttribute("userName"));
                UserLogin = XmlGateConvert.ToString(reader.GetAttribute("userLogin"));
                Name = XmlGateConvert.ToString(reader.GetAttribute("name"));
                SystemRole = XmlGateConvert.ToString(reader.GetAttribute("systemRole"));
                Email = XmlGateConvert.ToString(reader.GetAttribute("email"));
                GivenName = XmlGateConvert.ToString(reader.GetAttribute("givenName"));
                Surname = XmlGateConvert.ToString(reader.GetAttribute("surname"));
                Version = XmlGateConvert.ToString(reader.GetAttribute("version"));

                // The second move steps into USERINFO's own children. If USERINFO has none, no
                // include is parsed and Include keeps the value it already had.
                if (XmlReadingSupport.MoveToFirstChildElement(reader))
                {
                    // The loop runs only while the reader stays at the children's depth.
                    // Include(reader) consumes its whole element through its own ReadEndElement,
                    // leaving the reader on the next sibling. Reaching the closing USERINFO tag,
                    // one level up, ends the loop.
                    int depth = reader.Depth;
                    while (reader.Depth == depth)
                    {
                        switch (reader.Name)
                        {
                            // If several include elements appear, each one replaces the previous
                            // one, so only the last is kept.
                            case "include": Include = new Include(reader); break;
                            default: 
                                ThrowHelper.UnexpectedElement(reader,
                                    "columnsInfo", "data");
                                break;
                        }
                    }
                    // This consumes the closing USERINFO tag that ended the loop above.
                    reader.ReadEndElement(); // read current element
                }
            }
            else
            {
                throw new Velmetia.WS.ServiceGate.ServiceGateException("'browse' element expected.");
            }
        }

        #region Private fields
        /// <summary>
        /// Every field starts as an empty string, so a response that was never filled in still
        /// writes each attribute with an empty value.
        /// </summary>
        private String _UserId = String.Empty;
        private String _UserName = String.Empty;
        private String _UserLogin = String.Empty;
        private string _SystemRole = string.Empty;
        private string _Email = string.Empty;
        private string _GivenName = string.Empty;
        private string _Surname = string.Empty;
        private string _Version = string.Empty;
        private string _Name = string.Empty;
        #endregion

    }

    /// <summary>
    /// Requests info about the user of the open session; optionally other information specified in "include" tags.
    /// </summary>
    public class UserInfoRequest : ServiceGateRequest<UserInfoResponse>
    {
        /// <summary>
        /// The root element name.
        /// </summary>
        public const string RootElementName = "USERINFO";

        /// <summary>
        /// When set, this is written as the only include child of the request root. When null,
        /// nothing is written for it.
        /// </summary>
        private Include _Include;

        public override String GetRootElementName()
        {
            return RootElementName;
        }

        internal override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);
        }

        internal override void WriteRootAttributes(XmlWriter writer)
        {
            base.WriteRootAttributes(writer);
        }

        /// <summary>
        /// Both children are optional. With neither set, the request content is empty and only the
        /// root element with its base attributes goes out.
        /// </summary>
        internal override void WriteMessageContent(XmlWriter writer)
        {
            if (Include != null) Include.Write(writer);
            if (HttpContextInfo != null) HttpContextInfo.Write(writer);
        }

        /// <summary>
        /// Gets and sets the optional XML string specifying what additional informations should be included in the XML result.
        /// If this property has a null vale then no additional informations are included.
        /// The main enclosing element in this XML string should be "include".
        /// </summary>
        public Include Include
        {
            get { return _Include; }
            set { _Include = value; }
        }

        internal override void ReadMessageContent(XmlReader reader)
        {
            // The request root shares the name USERINFO with the response's inner element, but
            // here it is checked as the request's own root.
            XmlReadingSupport.CheckElement(reader, UserInfoRequest.RootElementName);
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
                int depth = reader.Depth;
                // Children may come in any order. Each known child's constructor consumes its own
                // element. A repeated include or HTTPCONTEXTINFO element replaces the earlier one.
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        case "include": Include = new Include(reader); break;
                        case "HTTPCONTEXTINFO": HttpContextInfo = new HttpContextInfo(reader); break;
                        default:
                            ThrowHelper.UnexpectedElement(reader);
                            break;
                    }
                }
                // This consumes the closing root tag once the reader has climbed back above the
                // children's depth.
                reader.ReadEndElement(); // read current element
            }
        }
    }
}
