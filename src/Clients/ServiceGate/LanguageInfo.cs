using System.Xml;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Informace o jednom jazykovém prostředí
    /// </summary>
    public sealed class LanguageInfo : IXmlEntity
    {
        #region Internals
        /// <summary>
        /// Jméno XML elementu pro jednu instanci <see cref="LanguageInfo"/>
        /// </summary>
        internal const string ClassElementName = "language";
        #endregion

        string _Name;
        string _Code;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public LanguageInfo() { }
        /// <summary>
        /// Konstruktor s daty
        /// </summary>
        public LanguageInfo(string code, string name)
        {
            Code = code;
            Name = name;
        }
        /// <summary>
        /// Název jazyka daný jeho kódem <see cref="Code"/>. Jméno je vloženo v jazyku daného kódu, nepřekládá se. Například { Code="EN", Name="Englisch"}
        /// </summary>
        public string Name { get => this._Name; set => this._Name = value; }
        /// <summary>
        /// Kód jazyka, ISO standard (https://cs.wikipedia.org/wiki/%C4%8Ceskoslovensk%C3%A1_norma_639-2), https://cs.wikipedia.org/wiki/ISO_3166-1
        /// Unicode standard (http://unicode.org/cldr/charts/latest/supplemental/language_plural_rules.html)
        /// Například (CS, cs, cs-CZ...)
        /// </summary>
        public string Code { get => this._Code; set => this._Code = value; }

        /// <summary>
        /// Gives the element name that the EntityList base class uses for each item.
        /// </summary>
        public string GetClassElementName()
        {
            return ClassElementName;
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            // Uses lowercase attribute names, unlike DbProfile; Read expects exactly the same
            // ones.
            writer.WriteAttributeString("code", Code);
            writer.WriteAttributeString("name", Name);

            writer.WriteEndElement();
        }

        public void Read(XmlReader reader)
        {
            // Fails if the reader is not on a "language" element; attributes that are missing
            // become null.
            XmlReadingSupport.CheckElement(reader, ClassElementName);

            Code = reader.GetAttribute("code");
            Name = reader.GetAttribute("name");

            // Moves the reader forward so the base list can continue with the next sibling.
            XmlReadingSupport.SkipCurrentElement(reader);
        }
    }
}
