using System.Xml;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{ 
    /// <summary>
    /// seznam všech aplikačních jazyků
    /// </summary>
    public sealed class LanguageInfoList : EntityList<LanguageInfo>
    {
        #region Internals
        /// <summary>
        /// Jméno XML elementu pro tuto kolekci
        /// </summary>
        internal new const string ClassElementName = "languages";
        #endregion

        /// <summary>
        /// Constructor. Insance je prázdná.
        /// </summary>
        public LanguageInfoList()
            : base()
        {
        }
        /// <summary>
        /// Constructor. Insance je naplněna daty z XML.
        /// </summary>
        /// <param name="xml"></param>
        public LanguageInfoList(string xml)
        {
            // Null is rejected, but an empty string produces an empty list.
            ThrowHelper.CheckArgumentNull(xml, nameof(xml));
            if (xml.Length > 0)
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                // Fragment conformance lets the input contain several top-level elements without a
                // root.
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                using (var stringReader = new System.IO.StringReader(xml))
                {
                    using (var reader = XmlReader.Create(stringReader, settings))
                    {
                        // Skips leading whitespace or a declaration so the reader is placed on the
                        // first element.
                        reader.MoveToContent();
                        base.Read(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Buildá XML data z kolekce
        /// </summary>
        /// <returns></returns>
        public string BuildXml()
        {
            var stringBuilder = new System.Text.StringBuilder();
            var settings = new XmlWriterSettings();
            // Fragment output has no XML declaration and can be passed back into the string
            // constructor.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.OmitXmlDeclaration = true;

            using (var writer = XmlWriter.Create(stringBuilder, settings))
            {
                base.Write(writer);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Metoda vrací pole s kódy jazyků, které kolekce obsahuje. Indexy v poli jsou v stejném pořadí jako jsou indexy kolekce.
        /// </summary>
        public string[] GetCodes()
        {
            // Returns an empty array when the list is empty.
            var result = new string[Count];

            for (int n = 0; n < Count; n++)
            {
                result[n] = this[n].Code;
            }

            return result;
        }

        /// <summary>
        /// Metoda vrací index v kolekci dle daného kódu jazyka
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns>Index nebo -1</returns>
        public int IndexOf(string languageCode)
        {
            foreach (var item in this)
            {
                // Matching ignores case, so "cs" finds "CS". When codes repeat, the first match
                // wins.
                if (string.Equals(item.Code, languageCode, System.StringComparison.InvariantCultureIgnoreCase))
                    return IndexOf(item);
            }

            return -1;
        }

        /// <summary>
        /// Vrací true pokud zadaný kód je v kolekci obsažen
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public bool Contains(string languageCode)
        {
            int index = IndexOf(languageCode);
            return index > -1;
        }

        /// <summary>
        /// Metoda vrací instanci daného kódu jazyka pokud je v kolekci obsažena, jinak vyhodí výjimku
        /// </summary>
        /// <param name="languageCode"></param>        
        /// <exception cref="System.ArgumentException"></exception>
        internal LanguageInfo GetItemOrThrowException(string languageCode)
        {
            var idx = IndexOf(languageCode);
            // A code that is not found throws instead of returning null.
            if (idx == -1)
                throw ThrowHelper.ItemNotInCollection(nameof(languageCode), languageCode);

            return this[idx];
        }

        /// <summary>
        /// Indexer pro instanci <see cref="LanguageInfo"/> danou jejím klíčem <see cref="LanguageInfo.Code"/>
        /// </summary>
        /// <param name="languageCode"></param>        
        /// <exception cref="System.ArgumentException"></exception>
        public LanguageInfo this[string languageCode]
        {
            // Reading through the indexer throws if the code is not present.
            get { return GetItemOrThrowException(languageCode); }
        }

        public override string GetClassElementName()
        {
            return ClassElementName;
        }
    }
}
