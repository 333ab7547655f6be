using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Kolekce informací o jednotlivých textech v různých jazycích daného objektu
    /// </summary>
    [Serializable]
    [DataContract(Name = "LocalizedTexts", Namespace = "")]
    [XmlRoot(ElementName = "LocalizedTexts", Namespace = "")]
    public sealed class LocalizedTextInfoList : ServiceGateList<LocalizedTextItemInfo>
    {
        /// <summary>
        /// Null or whitespace here means DefaultLanguageId falls back to "cs".
        /// </summary>
        string _defaultLanguageId;
        /// <summary>
        /// Default konstruktor, nemá Item takže jej je potom potřeba
        /// doplnit pomocí inicializační sekvence.
        /// </summary>
        public LocalizedTextInfoList() : this((string)null) { }
        /// <summary>
        /// Konstruktor ja ID jazyka default jazyka
        /// </summary>
        /// <param name="defaultLanguageId"></param>
        public LocalizedTextInfoList(string defaultLanguageId) : base() { this._defaultLanguageId = defaultLanguageId; }

        /// <summary>
        /// Konstruktor kolekce obsahující daný jeden item.
        /// V této inicializaci by měl vždy být přítomen Item s <see cref="LocalizedTextItemInfo.LangId"/> 
        /// obsahující default jazyk
        /// </summary>
        /// <param name="item">Výchozí item. Mohl by mít <see cref="LocalizedTextItemInfo.LangId"/> rovný null</param>
        public LocalizedTextInfoList(LocalizedTextItemInfo item) : this(item, null) { }
        /// <summary>
        /// Konstruktor kolekce obsahující daný jeden item.
        /// V této inicializaci by měl vždy být přítomen Item s <see cref="LocalizedTextItemInfo.LangId"/> 
        /// obsahující jazyk, který je v <paramref name="defaultLanguageId"/>
        /// </summary>
        /// <param name="item">Výchozí item. Mohl by mít  <see cref="LocalizedTextItemInfo.LangId"/> rovný null</param>
        /// <param name="defaultLanguageId">ID jazyka default jazyka</param>
        public LocalizedTextInfoList(LocalizedTextItemInfo item, string defaultLanguageId) : base(item) { this._defaultLanguageId = defaultLanguageId; }




        /// <summary>
        /// Konstruktor kolekce obsahující dané jeden item.
        /// V této inicializaci by měl vždy být přítomen Item s <see cref="LocalizedTextItemInfo.LangId"/> 
        /// obsahující default jazyk
        /// </summary>
        /// <param name="collection">Výchozí data jako enumerable</param>
        public LocalizedTextInfoList(IEnumerable<LocalizedTextItemInfo> collection) : this(collection, null) { }
        /// <summary>
        /// Konstruktor kolekce obsahující daný jeden item.
        /// V této inicializaci by měl vždy být přítomen Item s <see cref="LocalizedTextItemInfo.LangId"/> 
        /// obsahující jazyk, který je v <paramref name="defaultLanguageId"/>
        /// </summary>
        /// <param name="collection">Výchozí data jako enumerable</param>
        /// <param name="defaultLanguageId">ID jazyka default jazyka</param>
        public LocalizedTextInfoList(IEnumerable<LocalizedTextItemInfo> collection, String defaultLanguageId) : base(collection) { this._defaultLanguageId = defaultLanguageId; }

        /// <summary>
        /// Jeden prvek získaný pole daného jazyka
        /// </summary>
        public LocalizedTextItemInfo this[string languageId] { get { return this.FirstOrDefault(t => string.Equals(t.LangId, languageId)); } }

        /// <summary>
        /// Text daného jazyka
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        public string GetText(string languageId)
        {
            // The indexer compares with Equals, so the language match is case-sensitive; with
            // several entries for one language the first one wins.
            var result = this[languageId];
            // A missing language gives an empty string, never null.
            return result?.Text ?? string.Empty;

        }
        /// <summary>
        /// Default text aktuálního uživatele v jeho jazyce
        /// </summary>
        public string DefaultText
        {
            get
            {
                return this.GetText(this.DefaultLanguageId);
            }
        }

        /// <summary>
        /// ID jazyka default jazyka, lze jej nastavit voláním konstruktoru <see cref="LocalizedTextInfoList(String)"/>,
        /// defaultní je "cs"
        /// </summary>
        internal string DefaultLanguageId
        {
            get
            {
                // For example, a list built with " " or null as its default language looks up
                // "cs".
                return string.IsNullOrWhiteSpace(this._defaultLanguageId) ? "cs" : this._defaultLanguageId;
            }
        }

        /// <summary>
        /// Textová reprezentace prvků seznamu. Vhodné pro ladění.
        /// </summary>
        public override string ToString()
        {
            // An empty list gives an empty string rather than a blank line.
            if (this.Count == 0)
                return string.Empty;
            StringBuilder items = new System.Text.StringBuilder();
            
            for(int i = 0; i < this.Count; i++)
            {
                var item = this[i];
                items.AppendLine(item.ToString());
                // The check comes after the append, so at most 52 items are printed before the
                // "..." marker.
                if(i > 50)
                {
                    items.AppendLine("...");
                    break;
                }
            }
            return items.ToString();
        }
    }
}
