using System;
using System.Xml;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Informace o disponibilních databázových profilech na serveru pro aktuálního klienta.
    /// </summary>
    public sealed class DbProfileList : ServiceGateList<DbProfile>
    {       
        #region Public
        /// <summary>
        /// Konstruktor instance.
        /// </summary>
        /// <param name="xml">XML data pro inicializaci instance.</param>
        public DbProfileList(string xml)
        {
            ThrowHelper.CheckArgumentNull(xml, nameof(xml));
            // An empty string produces an empty list; only null is rejected.
            if (xml.Length > 0)
            {
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                // Fragment conformance allows a sequence of "database" elements with no enclosing
                // root.
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                using (var stringReader = new System.IO.StringReader(xml))
                {
                    using (var reader = XmlReader.Create(stringReader, settings))
                    {
                        this._InitializeFromReader(reader);
                    }
                }
            }
        }
        /// <summary>
        /// Konstruktor pro prázdnou instanci
        /// </summary>
        public DbProfileList() { }
        #endregion

        #region Internal
        /// <summary>
        /// Instance píše do daného Writeru XML reprezentaci svého obsahu jako části VEI požadavku
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            // Writes only the items, with no wrapping element.
            foreach (var item in this)
            {
                item.Write(writer);
            }
        }
        /// <summary>
        /// Vrací XML data instance.
        /// </summary>
        /// <returns>XML data instance</returns>
        public string BuildXml()
        {
            var stringBuilder = new System.Text.StringBuilder();
            var settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.OmitXmlDeclaration = true;

            using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
            {
                this.Write(writer);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Načte svůj obsah ze zadaného readeru, který obsahuje elementy <see cref="DbProfile.ClassElementName"/>.
        /// </summary>
        /// <param name="reader"></param>
        private void _InitializeFromReader(XmlReader reader)
        {
            reader.MoveToContent();
            // Reading continues only at the first element's depth, so siblings are consumed and
            // the loop stops when the reader leaves that level or reaches the end.
            var startDepth = reader.Depth;
            while (reader.Depth == startDepth && reader.ReadState == ReadState.Interactive)
            {
                switch (reader.Name)
                {
                    case DbProfile.ClassElementName:
                        // The DbProfile constructor moves the reader past the element, which is
                        // what lets the loop advance.
                        Add(new DbProfile(reader));
                        break;
                    default:
                        // Any element other than "database" fails the whole parse.
                        ThrowHelper.UnexpectedElement(reader, new string[] { DbProfile.ClassElementName });
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Metoda vrací pole s názvy profilů, které kolekce obsahuje. Indexy v poli jsou v stejném pořadí jako jsou indexy kolekce.
        /// </summary>
        public string[] GetNames()
        {
            string[] names = new string[this.Count];
            // Profile names that are null are copied as null.
            for (var n = 0; n < this.Count; n++) names[n] = this[n].ProfileName;

            return names;
        }

        /// <summary>
        /// Metoda vrací index v kolekci dle daného jména profilu
        /// </summary>
        /// <param name="dbProfileName"></param>
        /// <returns>Index nebo -1</returns>
        public int IndexOf(string dbProfileName)
        {
            foreach (DbProfile item in this)
            {
                // The lookup ignores case, so with duplicate names only the first can be reached.
                if (string.Equals(item.ProfileName, dbProfileName, StringComparison.InvariantCultureIgnoreCase))
                    return IndexOf(item);
            }

            return -1;
        }

        /// <summary>
        /// Vrací true pokud zadaný profil je v kolekci obsažen
        /// </summary>
        /// <param name="dbProfileName"></param>
        /// <returns></returns>
        public bool Contains(string dbProfileName)
        {
            int index = IndexOf(dbProfileName);
            return index > -1;
        }

        /// <summary>
        /// Metoda vrací instanci daného jména profilu pokud je v kolekci obsažena, jinak vyhodí výjimku
        /// </summary>
        /// <param name="dbProfileName"></param>        
        /// <exception cref="System.ArgumentException"></exception>
        internal DbProfile GetItemOrThrowException(string dbProfileName)
        {
            var idx = IndexOf(dbProfileName);
            if (idx == -1)
                throw ThrowHelper.ItemNotInCollection(nameof(DbProfile), dbProfileName);

            return this[idx];
        }

        /// <summary>
        /// Indexer pro instanci <see cref="DbProfile"/> danou jejím klíčem <see cref="DbProfile.ProfileName"/>
        /// </summary>
        /// <param name="dbProfileName"></param>        
        /// <exception cref="System.ArgumentException"></exception>
        public DbProfile this[string dbProfileName]
        {
            get { return this.GetItemOrThrowException(dbProfileName); }
        }
    }
}
