using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Text daného objektu v daném jazyce
    /// </summary>
    [Serializable]
    [DataContract(Name = "LocalizedText", Namespace = "")]
    [XmlRoot(ElementName = "LocalizedText", Namespace = "")]
    public sealed class LocalizedTextItemInfo
    {
        string _langId;
        string _text;
        /// <summary>
        /// Prázdný konstruktor
        /// </summary>
        public LocalizedTextItemInfo() { }

        /// <summary>
        /// Konstruktor, který rozkládá svoje parametry do svých vlastností. <paramref name="langId"/> jazyka nesmí být null a není validován.
        /// </summary>
        /// <param name="langId">ID jazyka.</param>
        /// <param name="text">Text v daném jazyku</param>
        public LocalizedTextItemInfo(String langId, string text)
        {
            // Goes through the property setter, so a null or whitespace langId throws here.
            this.LangId = langId;
            this.Text = text;
        }


        /// <summary>
        /// ID jazyka. Musí být uvedeno (nesmí být null) a nemůže obsahovat prázdný string 
        /// nebo jej tvořit jen mezery (null, string.Empty, " " nejsou validní).
        /// Jinak bude zahozena <exception cref="ArgumentException">ArgumentException</exception>.
        /// </summary>
        [DataMember(Name = "LangId")]
        [XmlAttribute(AttributeName = "LangId", Namespace = "")]
        public string LangId
        {
            get
            {
                return this._langId;
            }
            set
            {
                // This check keeps every stored LangId non-blank, so the list indexer can call
                // Equals on it; only the parameterless constructor leaves it null.
                if (string.IsNullOrWhiteSpace(value)) { throw new ArgumentException("LangId may not be either null or empty.", nameof(LangId)); }
                this._langId = value;
            }
        }

        /// <summary>
        /// Text objektu v daném jazyce
        /// </summary>
        [DataMember(Name = "Text")]
        [XmlAttribute(AttributeName = "Text", Namespace = "")]
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Null becomes an empty string, so Text never returns null once it has been set.
                this._text = (value ?? string.Empty);
            }
        }

        /// <summary>
        /// Textová reprezentace prvků seznamu
        /// </summary>
        public override string ToString()
        {
            // The closing quote has a space before it, so the text is shown followed by one
            // trailing space.
            return "LangId = \"" + this.LangId + "\" Text = \"" + (this.Text ?? string.Empty) + " \" ";
        }
    }
}
