using System.Xml;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Jedna databáze, kterou má positní klient na svém serveru k dispozici
    /// </summary>
    public sealed class DbProfile
    {
        #region Internals
        /// <summary>
        /// Název elementu v VEI skriptu
        /// </summary>
        internal const string ClassElementName = "database";

        /// <summary>
        /// Konstruktor, který inicializuje vlastnosti načtením z dodaného readeru
        /// </summary>
        /// <param name="reader"></param>
        internal DbProfile(XmlReader reader)
        {
            // The reader must be on the "database" element. Attributes that are missing come back
            // as null.
            XmlReadingSupport.CheckElement(reader, ClassElementName);
            ProfileName = reader.GetAttribute("Name");
            ServerName = reader.GetAttribute("Server");
            DatabaseName = reader.GetAttribute("Db");
            // Moves the reader past this element so the list loop can read the next sibling.
            XmlReadingSupport.SkipCurrentElement(reader);
        }
        /// <summary>
        /// Instance písemný do daného writeru pokyn k vytvoření do VEI skriptu XML
        /// popisujícího tuto instanci a jejího stavu.
        /// Writer je otevřen ve správné pozici.
        /// </summary>
        /// <param name="writer"></param>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement(ClassElementName);

            // Writes the same attribute names the reader constructor reads, so a BuildXml output
            // can be parsed back.
            writer.WriteAttributeString("Name", ProfileName);
            writer.WriteAttributeString("Server", ServerName);
            writer.WriteAttributeString("Db", DatabaseName);

            writer.WriteEndElement();
        }
        #endregion

        #region Public
        /// <summary>
        /// Konstruktor který inicializuje předané hodnoty
        /// </summary>
        /// <param name="profileName"></param>
        /// <param name="serverName"></param>
        /// <param name="databaseName"></param>
        public DbProfile(string profileName, string serverName, string databaseName)
        {
            // The values are taken as given; null or empty names are accepted.
            ProfileName = profileName;
            ServerName = serverName;
            DatabaseName = databaseName;
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public DbProfile() { }

        /// <summary>
        /// Naše interní jméno profilu DB
        /// </summary>
        public string ProfileName { get; set; }
        /// <summary>
        /// Název DB serveru
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// Jméno DB
        /// </summary>
        public string DatabaseName { get; set; } 
        #endregion
    }
}
