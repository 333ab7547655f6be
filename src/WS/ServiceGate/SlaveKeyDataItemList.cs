using System;

using System.Xml;

#nullable enable
#pragma warning disable  1570, 1591

namespace Velmetia.WS.ServiceGate
{
	using System;
	using System.Xml;

	/// <summary>
	/// Element obsahující název jedoho datového položky na kterou se bude vázat sada záznamů slave vůči záznamům master,
	/// např. název položky vztahu (relationname) nebo název atributu (attribname).
	/// </summary>
	/// <remarks>
	/// Seznam příslušných klíčových datových položek lze získat pomocí metody <see cref="SsgDataTransferNavigationServiceClient.GetSlaveKeyList"/>.
	/// </remarks>
	public sealed class SlaveKeyDataItemList : ServiceGateList<string>
	{

		#region [Constructors]

		/// <summary>
		/// Create key data items list containing comma separated item/s.
		/// </summary>
		/// <param name="s">Comma separated item/s.</param>
		public SlaveKeyDataItemList(string s)
		{
			// Splitting on commas means an item name can never itself contain a comma; "a, ,b"
			// yields the two items "a" and "b".
			string[] parts = s.Split(',');
			string name;

			foreach (string part in parts)
			{
				name = part.Trim();
				// Blank and whitespace-only parts are dropped, so an empty input string gives an
				// empty list.
				if (!string.IsNullOrEmpty(name))
					Add(name);
			}
		}

		#endregion [Constructors]


		#region [Metody: internal - zápis dat, public - Factory constructor]

		internal void Write(XmlWriter writer)
		{
			// Items are rejoined with a bare comma, so reading the attribute back through the
			// string constructor yields the same list.
			writer.WriteAttributeString("keyAttributes", this.ToString(","));
		}

		/// <summary>
		/// Vytvoří nový seznam klíčových datových položek, obsahujících standardní položky.
		/// </summary>
		/// <param name="preset">Standardní sada položek.</param>
		/// <remarks>
		/// Pokud v budoucnu budou definovány nové standardní sady položek, konstruktor bude moci vyvolat výjimku
		/// <see cref="InvalidOperationException"/>, pokud bude delegát užit s projektem, který byl kompilován staršími nástroji
		/// a má tedy k dispozici pouze starší sadu <see cref="SlaveKeyDataItemPresets"/> položek.
		/// </remarks>
		public SlaveKeyDataItemList(SlaveKeyDataItemPresets preset)
		{
			// Any preset value without a case here reaches the throw below.
			switch (preset)
			{
				case SlaveKeyDataItemPresets.SlaveOrdinalNumber:
					this.Add("cislo_radky");
					return;
			}
			throw new InvalidOperationException("Invalid SlaveKeyDataItemPresets item.");
		}

		#endregion [Metody: internal - zápis dat, public - Factory constructor]

	}
}
