using System;
using System.Xml;


namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Třída popisující jednu složku
    /// </summary>
	public sealed class FolderInfo
	{
		/// <summary>
		/// Konstructor
		/// </summary>
		public FolderInfo() { }

		#region Normalizace

		internal const string ClassElementName = "FOLDERINFO";

		/// <summary>
		/// Reads every value from the attributes of the current FOLDERINFO element, so attribute
		/// order in the XML does not matter. The reader must be positioned on that element when
		/// this runs.
		/// </summary>
		internal FolderInfo(XmlReader reader)
        {
			// Attribute names here must match the ones WriteFolderInfoAttributes emits, or a
			// written folder will not read back the same.
			this.FolderNumber = XmlGateConvert.ToInt32(reader.GetAttribute("FolderNumber"));
			this.FolderReference = XmlGateConvert.ToString(reader.GetAttribute("FolderReference"));
            this.ClassNumber = XmlGateConvert.ToInt32(reader.GetAttribute("ClassNumber"));
            this.AllowEditReference = XmlGateConvert.ToBoolean(reader.GetAttribute("AllowEditReference"));
            this.Mask = XmlGateConvert.ToString(reader.GetAttribute("Mask"));
            this.MaskName = XmlGateConvert.ToString(reader.GetAttribute("MaskName"));
            this.CheckReference = XmlGateConvert.ToBoolean(reader.GetAttribute("CheckReference"));
            this.Bitmap = XmlGateConvert.ToString(reader.GetAttribute("Bitmap"));
            this.Periods = XmlGateConvert.ToString(reader.GetAttribute("Periods"));
            this.UsesPeriods = XmlGateConvert.ToBoolean(reader.GetAttribute("UsesPeriods"));
            this.MasterDynamicRelationsVisible = XmlGateConvert.ToBoolean(reader.GetAttribute("MasterDynamicRelationsVisible"));
            this.MasterDynamicRelationsVisible = XmlGateConvert.ToBoolean(reader.GetAttribute("MasterDynamicRelationsVisible"));
            this.IsArchival = XmlGateConvert.ToBoolean(reader.GetAttribute("IsArchival"));
            this.ReferenceGeneratingType = XmlGateConvert.ToString(reader.GetAttribute("ReferenceGeneratingType"));
            this.GenerateReference = XmlGateConvert.ToBoolean(reader.GetAttribute("GenerateReference"));
            this.IsHier = XmlGateConvert.ToBoolean(reader.GetAttribute("IsHier"));
            this.DynamicMaskReferenceInfo = XmlGateConvert.ToString(reader.GetAttribute("DynamicMaskReferenceInfo"));
            this.ShowInQuickChoice = XmlGateConvert.ToBoolean(reader.GetAttribute("ShowInQuickChoice"));
            this.AreDynamicRelationsOrCategoriesVisible = XmlGateConvert.ToBoolean(reader.GetAttribute("AreDynamicRelationsOrCategoriesVisible"));
            this.SyncId = XmlGateConvert.ToString(reader.GetAttribute("SyncId"));
            this.CompanyId = XmlGateConvert.ToInt32(reader.GetAttribute("CompanyId"));
            this.FolderColour = XmlGateConvert.ToInt32(reader.GetAttribute("FolderColour"));
            this.EntriesDynamicRelationsVisible = XmlGateConvert.ToBoolean(reader.GetAttribute("EntriesDynamicRelationsVisible"));
            // The "Name" attribute carries all language variants in one string, converted into a
            // LocalizedTextInfoList; Write turns the list back into the same attribute.
            this.LocalizedNames = XmlGateConvert.ToLocalizedTexts(reader.GetAttribute("Name"));
            // Child elements are only walked when there are any. A self-closing FOLDERINFO skips
            // the loop and its ReadEndElement entirely.
            if (XmlReadingSupport.MoveToFirstChildElement(reader))
            {
				// The depth of the first child marks the level being read. The loop ends once the
				// reader has left that level, which is after the last child.
				int depth = reader.Depth;
                // Each branch must move the reader past the element it handles. A branch that left
                // the reader in place would repeat forever at the same depth.
                while (reader.Depth == depth)
                {
                    switch (reader.Name)
                    {
                        default: ThrowHelper.UnexpectedElement(reader, "headerStyle", "bodyStyle"); break;
                    }
                }
                // Consumes the closing tag of FOLDERINFO, so the caller's loop continues at the
                // next sibling.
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
            // Opens the element under the same name that FolderInfoList's reader matches on.
            // Renaming ClassElementName changes both sides at once.
            writer.WriteStartElement(ClassElementName);

            // Every attribute is always written, including false, zero and null values, so the
            // reader sees a fixed attribute set.
            this.WriteFolderInfoAttributes(writer);

            writer.WriteEndElement();      // konec bloku FolderInfo
        }

        /// <summary>
        /// Shared by Write so that other writers can put the folder attributes on an element they
        /// have opened themselves. The caller must have an open start element, because attributes
        /// can only follow one.
        /// </summary>
        internal void WriteFolderInfoAttributes(XmlWriter writer)
        {
			writer.WriteAttributeString("FolderNumber", XmlGateConvert.ToString(this.FolderNumber));
			writer.WriteAttributeString("FolderReference", XmlGateConvert.ToString(this.FolderReference));
			writer.WriteAttributeString("ClassNumber", XmlGateConvert.ToString(this.ClassNumber));
			writer.WriteAttributeString("AllowEditReference", XmlGateConvert.ToString(this.AllowEditReference));
			writer.WriteAttributeString("Mask", XmlGateConvert.ToString(this.Mask));
			writer.WriteAttributeString("MaskName", XmlGateConvert.ToString(this.MaskName));
			writer.WriteAttributeString("CheckReference", XmlGateConvert.ToString(this.CheckReference));
			writer.WriteAttributeString("Bitmap", XmlGateConvert.ToString(this.Bitmap));
			writer.WriteAttributeString("Periods", XmlGateConvert.ToString(this.Periods));
			writer.WriteAttributeString("UsesPeriods", XmlGateConvert.ToString(this.UsesPeriods));
			writer.WriteAttributeString("MasterDynamicRelationsVisible", XmlGateConvert.ToString(this.MasterDynamicRelationsVisible));
			writer.WriteAttributeString("EntriesDynamicRelationsVisible", XmlGateConvert.ToString(this.EntriesDynamicRelationsVisible));
			writer.WriteAttributeString("IsArchival", XmlGateConvert.ToString(this.IsArchival));
			writer.WriteAttributeString("ReferenceGeneratingType", XmlGateConvert.ToString(this.ReferenceGeneratingType));
			writer.WriteAttributeString("GenerateReference", XmlGateConvert.ToString(this.GenerateReference));
			writer.WriteAttributeString("IsHier", XmlGateConvert.ToString(this.IsHier));
			writer.WriteAttributeString("DynamicMaskReferenceInfo", XmlGateConvert.ToString(this.DynamicMaskReferenceInfo));
			writer.WriteAttributeString("ShowInQuickChoice", XmlGateConvert.ToString(this.ShowInQuickChoice));
			writer.WriteAttributeString("AreDynamicRelationsOrCategoriesVisible", XmlGateConvert.ToString(this.AreDynamicRelationsOrCategoriesVisible));
			writer.WriteAttributeString("SyncId", XmlGateConvert.ToString(this.SyncId));
			writer.WriteAttributeString("CompanyId", XmlGateConvert.ToString(this.CompanyId));
			writer.WriteAttributeString("FolderColour", XmlGateConvert.ToString(this.FolderColour));


			// Written last. LocalizedNames may be null here; the Name property and GetName guard
			// that case with "?." when read.
			writer.WriteAttributeString("Name", XmlGateConvert.ToString(this.LocalizedNames));
		}

		#endregion
		#region Properties

		/// <summary>
		/// Číslo tohoto objektu.
		/// </summary>
		public int FolderNumber { get; set; }

		public string FolderReference { get; set; }

        public int ClassNumber { get; set; }

        /// <summary>
        /// Defaultní název - text z množiny lokalizovaných názvů <see cref="LocalizedNames"/> pro defaultní jazyk.
        /// </summary>
        public string Name { get { return this.LocalizedNames?.DefaultText; } }
        /// <summary>
        /// Metoda vrací lokalizovaný název daného jazyka.
        /// Pokud lokalizované názvy nejsou k dispozici, vrací prázdný string.
        /// </summary>
        /// <param name="langId">Dvoumístný kód jazyka, např. "cs", "en"</param>
        /// <returns></returns>
        public string GetName(string langId)
        {
            // Returns an empty string, never null, when there are no localized names or the list
            // returns null for the language.
            return this.LocalizedNames?.GetText(langId) ?? String.Empty;
        }
        /// <summary>
        /// Množina názvů lokalizovaných textů: obsahuje pro svou množinu klíčů (=jazyky) jejich jednotlivé texty.
        /// </summary>
        public LocalizedTextInfoList LocalizedNames { get; set; }

        /// <summary>
		/// Povoluje editaci odkazu k záznamu.
		/// </summary>
        public bool AllowEditReference { get; set; }

        /// <summary>
		/// Maska, která popisuje způsob zobrazení databázové informace pro uživatele.
		/// Maskou se upravuje jak, ukládaná tak i zobrazovaná informace.
		/// </summary>
        public string Mask { get; set; }
        /// <summary>
        /// The Mask name in current language
        /// </summary>
     
        public string MaskName { get; set; }
        /// <summary>
		/// Kontroluje reference v přednastavené masce.
		/// </summary>
        public bool CheckReference { get; set; }

        /// <summary>
		/// Contains a string representation which represents the Folder bitmap
		/// </summary>
        public string Bitmap { get; set; }
        /// <summary>
        /// Období pro pravidelný generátor, podle kterého se v dynamických identifikátorech s podporou periodicity zapisuje aktuální periodická hodnota.
        /// </summary>
        public string Periods { get; set; }

        /// <summary>
        /// Určuje, zda-li složka používá období v rámci pravidelného generátoru.
        /// </summary>
        public bool UsesPeriods { get; set; }
        /// <summary>
        /// Určuje složku založenou v kategorii catSubject, catObject
        /// </summary>
        public bool MasterDynamicRelationsVisible { get; set; }
        /// <summary>
        /// Určuje, zda-li jsou pro položky této složky viditelné dynamické vztahy.
        /// </summary>
        public bool EntriesDynamicRelationsVisible { get; set; }
        /// <summary>
        /// Určuje, zda-li složka je archivní -> catSubjectCardType v Cowley
        /// </summary>
        public bool IsArchival { get; set; }
        /// <summary>
        /// Určuje, jaký referenční číselný kruh se pro složku používá podle typu záznamu -> catSubjectCardType v Cowley
        /// </summary>
        public string ReferenceGeneratingType { get; set; }
        /// <summary>
        /// Určuje, zda-li referenci nového záznamu bude generovat aplikační server.
        /// </summary>
        public bool GenerateReference { get; set; }
        /// <summary>
        /// Určuje, zda-li složka je hierarchická-> catSubjectIsHier v Cowley
        /// </summary>
        public bool IsHier { get; set; }
        /// <summary>
        /// Obsahuje informace, které jsou nutné pro inicializaci dynamického parametru při padání jeho hodnot. -> catSubjectSearchReferenceDynamicMaskInfo v Cowley
        /// </summary>
        public string DynamicMaskReferenceInfo { get; set; }
        /// <summary>
        /// Určuje, zda-li složka se zobrazí v rychlém výběru záznamu uživateli.-> catSubjectShowInQuickList v Cowley
        /// </summary>
        public bool ShowInQuickChoice { get; set; }
        /// <summary>
        /// Určuje složku založenou v kategorii catEntry, catAnagraph
        /// </summary>
        public bool AreDynamicRelationsOrCategoriesVisible { get; set; }
        /// <summary>
        /// Unikátní identifikátor složky použitý při porovnávání součástí.->catFolderSyncID v Cowley
        /// </summary>
        public string SyncId { get; set; }
        /// <summary>
        /// Identifikátor společnosti, se kterou je složka vyvázaná.
        /// </summary>
        public int CompanyId { get; set; }
        /// <summary>
        /// Číslo určující barvu složky.
        /// </summary>
        public int FolderColour { get; set; }

        #endregion
    }    

	/// <summary>
	/// Seznam objektů <see cref="FolderInfo"/>.
	/// </summary>
	public sealed class FolderInfoList : ServiceGateList<FolderInfo>
	{
		#region Normalizace

		internal const string ClassElementName = "FOLDERSINFOS";

		/// <summary>
		/// Metoda pro zápis tohoto objektu, včetně celého jeho obsahu, do daného writeru.
		/// Zapsaný blok je blok kompletní: začíná <c>StartElement</c> a končí <c>EndElemnet</c>.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(XmlWriter writer)
		{
			 // Always wraps the items in a FOLDERSINFOS element.
			 this.Write(writer, ClassElementName);
		}
		/// <summary>
		/// Zapíše vše do daného <see cref="XmlWriter"/>, kódem daného elementu.
		/// Parametr <paramref name="classElementName"/> určuje element.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="classElementName"></param>
		public void Write(XmlWriter writer, string classElementName)
		{
			// A null or empty element name writes the items bare, with no wrapper, for callers
			// that embed them in their own element.
			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteStartElement(classElementName);

			// Items are written in list order, and the reader adds them back in document order, so
			// the order survives a round trip.
			foreach (FolderInfo folderInfo in this)
				folderInfo.Write(writer);

			if (!String.IsNullOrEmpty(classElementName))
				writer.WriteEndElement();
		}
		#endregion
		#region Konstruktor a Normalizace

		public FolderInfoList() { }
		internal FolderInfoList(XmlReader reader)
		{
			// An empty or self-closing FOLDERSINFOS yields an empty list.
			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{
				// V okamžiku, kdy je výstupním tickem této metody <c>reader.Depth</c> menší než vstupním,
				// pak danou úroveň už reader opustil...
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						// Only FOLDERINFO children are accepted; any other element name goes to
						// ThrowHelper.UnexpectedElement.
						case FolderInfo.ClassElementName: this.Add(new FolderInfo(reader)); break;
						default: ThrowHelper.UnexpectedElement(reader, "column"); break;
					}
				}
				reader.ReadEndElement();
			}
		}

		#endregion
	}
}
