using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// FunctionInfo : Třída popisující jednu operaci ve složce
    /// </summary>
    public sealed class FunctionInfo
	{
		/// <summary>
		/// Konstructor
		/// </summary>
		public FunctionInfo() { }

		#region Normalizace

		internal const string ClassElementName = "FUNCTIONINFO";

		internal FunctionInfo(XmlReader reader)
		{
			// The reader must be on a FUNCTIONINFO element. Attributes are read by name, so their
			// order does not matter.
			this.FunctionNumber = XmlGateConvert.ToInt32(reader.GetAttribute("FunctionNumber"));
			this.ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute("ClassNumber"));
			// AuthorNumber is only parsed when the attribute is present and non-empty; otherwise
			// it keeps its default of 0. Write always emits it, so a missing value comes back as
			// 0.
			if (!String.IsNullOrEmpty(reader.GetAttribute("AuthorNumber")))
				this.AuthorNumber = XmlGateConvert.ToInt32(reader.GetAttribute("AuthorNumber"));
			this.Action = XmlGateConvert.ToString(reader.GetAttribute("Action"));
			this.Shortcut = XmlGateConvert.ToString(reader.GetAttribute("Shortcut"));
			this.SymbolicName = XmlGateConvert.ToString(reader.GetAttribute("SymbolicName"));
			this.FunctionType = XmlGateConvert.ToString(reader.GetAttribute("FunctionType"));
			this.IsTransactionType = XmlGateConvert.ToBoolean(reader.GetAttribute("IsTransactionType"));
			this.IsEntryFunction = XmlGateConvert.ToBoolean(reader.GetAttribute("IsEntryFunction"));
			this.Bitmap = XmlGateConvert.ToString(reader.GetAttribute("Bitmap"));
			this.IsInForm = XmlGateConvert.ToBoolean(reader.GetAttribute("IsInForm"));
			this.IsInTab = XmlGateConvert.ToBoolean(reader.GetAttribute("IsInTab"));
			this.HasIOM = XmlGateConvert.ToBoolean(reader.GetAttribute("HasIOM"));
			this.IsSerializable = XmlGateConvert.ToBoolean(reader.GetAttribute("IsSerializable"));
			this.AplSrv = XmlGateConvert.ToBoolean(reader.GetAttribute("AplSrv"));
			this.AplSrvThreshold = XmlGateConvert.ToString(reader.GetAttribute("AplSrvThreshold"));
			this.CowleyName = XmlGateConvert.ToString(reader.GetAttribute("CowleyName"));
			this.CowleyNamespace = XmlGateConvert.ToString(reader.GetAttribute("CowleyNamespace"));
			this.ParametersName = XmlGateConvert.ToString(reader.GetAttribute("ParametersName"));
			this.HasParameters = XmlGateConvert.ToBoolean(reader.GetAttribute("HasParameters"));
			this.IsMenuDelimiterBefore = XmlGateConvert.ToBoolean(reader.GetAttribute("IsMenuDelimiterBefore"));
			this.MenuTab = XmlGateConvert.ToInt32(reader.GetAttribute("MenuTab"));
			this.StoredProcedureName = XmlGateConvert.ToString(reader.GetAttribute("StoredProcedureName"));
			this.IsBaseOperation = XmlGateConvert.ToBoolean(reader.GetAttribute("IsBaseOperation"));
			this.BackgroundRunIsSupported = XmlGateConvert.ToBoolean(reader.GetAttribute("BackgroundRunIsSupported"));
			this.IsMenuSubgroupThreeDots = XmlGateConvert.ToBoolean(reader.GetAttribute("IsMenuSubgroupThreeDots"));
			this.IsLicensed = XmlGateConvert.ToBoolean(reader.GetAttribute("IsLicensed"));
			// All language variants of the name arrive in the single "Name" attribute.
			this.LocalizedNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("Name"));
			// Child elements are optional. Each one fills its own property; any that are absent
			// leave the property null.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				// Depth of the first child. The loop ends when the reader leaves this level after
				// the last child.
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						// A repeated child element overwrites the earlier one, so the last
						// occurrence wins.
						case "DEFINED_CHANGE": this.DefinedChange = new DefinedChange(reader); break;
						case "BATCH_PROCESSING": this.BatchProcessing = new BatchProcessing(reader); break;
						case "DEFINED_PRINTING": this.DefinedPrinting = new Velmetia.WS.ServiceGate.DefinedPrinting(reader); break;

						default: ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle"); break;
					}
				}
				// Consumes the closing tag of FUNCTIONINFO, leaving the reader on the next sibling
				// for the list's loop.
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného <see cref="XmlWriter"/>.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);

			// Attributes must be written before any child element, because XmlWriter cannot add
			// attributes once element content has started.
			this.WriteFunctionInfoAttributes(writer);
			// Optional parts are only written when set, which matches the reader leaving them null
			// when they are absent.
			if (this.DefinedChange != null)
			{
				this.DefinedChange.Write(writer);
			}
			if (this.BatchProcessing != null)
			{
				this.BatchProcessing.Write(writer);
			}
			if (this.DefinedPrinting != null)
			{
				this.DefinedPrinting.Write(writer);
			}
			writer.WriteEndElement();      // konec bloku FunctionInfo
		}
		/// <summary>
		/// Writes the full attribute set unconditionally. The caller must have a start element
		/// open.
		/// </summary>
		internal void WriteFunctionInfoAttributes(XmlWriter writer)
		{
			writer.WriteAttributeString("FunctionNumber", XmlGateConvert.ToString(this.FunctionNumber));
			writer.WriteAttributeString("ClassNumber", XmlGateConvert.ToString(this.ClassNumber));
			// Always written, even when 0, so a function without an author reads back with
			// AuthorNumber 0.
			writer.WriteAttributeString("AuthorNumber", XmlGateConvert.ToString(this.AuthorNumber));
			writer.WriteAttributeString("Action", XmlGateConvert.ToString(this.Action));
			writer.WriteAttributeString("Shortcut", XmlGateConvert.ToString(this.Shortcut));
			writer.WriteAttributeString("SymbolicName", XmlGateConvert.ToString(this.SymbolicName));
			writer.WriteAttributeString("FunctionType", XmlGateConvert.ToString(this.FunctionType));
			writer.WriteAttributeString("IsTransactionType", XmlGateConvert.ToString(this.IsTransactionType));
			writer.WriteAttributeString("IsEntryFunction", XmlGateConvert.ToString(this.IsEntryFunction));
			writer.WriteAttributeString("Bitmap", XmlGateConvert.ToString(this.Bitmap));
			writer.WriteAttributeString("IsInForm", XmlGateConvert.ToString(this.IsInForm));
			writer.WriteAttributeString("IsInTab", XmlGateConvert.ToString(this.IsInTab));
			writer.WriteAttributeString("HasIOM", XmlGateConvert.ToString(this.HasIOM));
			writer.WriteAttributeString("IsSerializable", XmlGateConvert.ToString(this.IsSerializable));
			writer.WriteAttributeString("AplSrv", XmlGateConvert.ToString(this.AplSrv));
			writer.WriteAttributeString("AplSrvThreshold", XmlGateConvert.ToString(this.AplSrvThreshold));
			writer.WriteAttributeString("CowleyName", XmlGateConvert.ToString(this.CowleyName));
			writer.WriteAttributeString("CowleyNamespace", XmlGateConvert.ToString(this.CowleyNamespace));
			writer.WriteAttributeString("ParametersName", XmlGateConvert.ToString(this.ParametersName));
			writer.WriteAttributeString("HasParameters", XmlGateConvert.ToString(this.HasParameters));
			writer.WriteAttributeString("IsMenuDelimiterBefore", XmlGateConvert.ToString(this.IsMenuDelimiterBefore));
			writer.WriteAttributeString("MenuTab", XmlGateConvert.ToString(this.MenuTab));
			writer.WriteAttributeString("StoredProcedureName", XmlGateConvert.ToString(this.StoredProcedureName));
			writer.WriteAttributeString("IsBaseOperation", XmlGateConvert.ToString(this.IsBaseOperation));
			writer.WriteAttributeString("BackgroundRunIsSupported", XmlGateConvert.ToString(this.BackgroundRunIsSupported));
			writer.WriteAttributeString("IsMenuSubgroupThreeDots", XmlGateConvert.ToString(this.IsMenuSubgroupThreeDots));
			writer.WriteAttributeString("IsLicensed", XmlGateConvert.ToString(this.IsLicensed));
			// Keep this name in step with the "Name" read in the constructor; the localized list
			// round-trips through it.
			writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.LocalizedNames));
		}

		#endregion
		#region Properties

		/// <summary>
		/// Číslo tohoto objektu.
		/// </summary>
		public int FunctionNumber { get; set; }
		/// <summary>
		/// Číslo tohoto objektu folder. Objekt náleží do dané složky.
		/// </summary>
		public int ClassNumber { get; set; }
		/// <summary>
		/// Metoda vrací text názvu daného objektu v dané národní verzi.
		/// Pokud lokalizované názvy nejsou k dispozici, vrací prázdný string.
		/// </summary>
		/// <param name="langId"></param>
		/// <returns></returns>
		public string GetName(string langId)
        {
            // Returns an empty string, never null, when no localized names exist or none is found
            // for the language.
            return this.LocalizedNames?.GetText(langId) ?? String.Empty;
        }
		/// <summary>
		/// Název operace v defaultním jazyce.
		/// </summary>
		public string Name { get { return this.LocalizedNames?.DefaultText; } }
		/// <summary>
		/// Množina názvů lokalizovaných textů: obsahuje pro svou množinu klíčů (=jazyky) jejich jednotlivé texty.
		/// </summary>
		public LocalizedTextInfoList LocalizedNames { get; set; }

		/// <summary>
		/// Číslo autora operace.
		/// </summary>
		public int AuthorNumber { get; set; }
        /// <summary>
        /// Kratký název funkce.
        /// </summary>
        internal string ShortName { get; set; }
		/// <summary>
		/// Akce operace.
		/// </summary>
		public string Action { get; set; }
		/// <summary>
		/// Akceleratory pro danou operaci.
		/// </summary>
		public string Shortcut { get; set; }
		/// <summary>
		/// Symbolické jméno pro spouštění operace automatem.
		/// </summary>
		public string SymbolicName { get; set; }
		/// <summary>
		/// Označení typu operace v systému.
		/// </summary>
		public string FunctionType { get; set; }
		/// <summary>
		/// Příznak transakční operace.
		/// </summary>
		public bool IsTransactionType { get; set; }
		/// <summary>
		/// Příznak, zda-li se jedná o vstupní funkci.
		/// </summary>
		public bool IsEntryFunction { get; set; }
		/// <summary>
		/// Určuje ID ikony používané pro zdejší <c>FunctionInfo</c> v aplikaci Norisu.
		/// </summary>
		public string Bitmap { get; set; }
		/// <summary>
		/// Příznak zda-li se jedná o aktivitu ve formuláři
		/// </summary>
		public bool IsInForm { get; set; }
		/// <summary>
		/// Příznak, zda-li je operace v záložce.
		/// </summary>
		public bool IsInTab { get; set; }
		/// <summary>
		/// Příznak, zda-li operace využívá objekt access mapy.
		/// </summary>
		public bool HasIOM {
            // Only the attribute "HasIOM" carries this value over XML.
            get; set;
        }
		/// <summary>
		/// Příznak označující aplikační operaci (false) / rozhranní (true)
		/// </summary>
		public bool IsSerializable {
            // Only the attribute "IsSerializable" carries this value over XML.
            get; set;
        }
		/// <summary>
		/// Určuje, zda-li se operace provádí na aplikačním serveru.
		/// </summary>
		public bool AplSrv { get; set; }
		/// <summary>
		/// Obsahuje hodnotu, která předá požadavek na běh operace na aplikační server.
		/// </summary>
		public string AplSrvThreshold { get; set; }
		/// <summary>
		/// Jméno entity v Cowley, která je volaná operací.
		/// </summary>
		public string CowleyName { get; set; }
		/// <summary>
		/// Jméno namespace v Cowley, ve kterém se nachází název entity, která je volaná operací.
		/// </summary>
		public string CowleyNamespace { get; set; }

		/// <summary>
		/// Jméno parametrů operace.
		/// </summary>
		public string ParametersName { get; set; }
		/// <summary>
		/// Příznak označující, zda-li se operace volá s parametry.
		/// </summary>
		public bool HasParameters { get; set; }
		/// <summary>
		/// Příznak, zda-li je před operací v menu oddělovač.
		/// </summary>
		public bool IsMenuDelimiterBefore { get; set; }
		/// <summary>
		/// Záložka menu.
		/// </summary>
		public int MenuTab { get; set; }
		/// <summary>
		/// Název procedury databáze.
		/// </summary>
		public string StoredProcedureName { get; set; }
		/// <summary>
		/// Definovaná změna.
		/// </summary>
		public DefinedChange DefinedChange { get; set; }
		/// <summary>
		/// Hromadné zpracování.
		/// </summary>
		public BatchProcessing BatchProcessing { get; set; }
		/// <summary>
		/// Definovaný tisk.
		/// </summary>
		public DefinedPrinting DefinedPrinting { get; set; }
		/// <summary>
		/// Určuje, zda-li se jedná o základní operaci.
		/// </summary>
		public bool IsBaseOperation { get; set; }

		/// <summary>
		/// Určuje, zda-li se akce může pustit na pozadí.
		/// </summary>
		public bool BackgroundRunIsSupported { get; set; }
        /// <summary>
        /// Určuje, že se má submenu před touto položkou volat s 3 tečkami na konci.
        /// </summary>
        public bool IsMenuSubgroupThreeDots { get; set; }
        /// <summary>
        /// Udává, zda-li je daná operace licencovaná.
        /// </summary>
        public bool IsLicensed { get; set; }

        #endregion
    }
}
