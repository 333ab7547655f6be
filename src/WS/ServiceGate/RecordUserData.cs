namespace Velmetia.WS.ServiceGate
{
	using System.Xml;

	/// <summary>
	/// Date a čas posledních změn záznamu.
	/// </summary>
	public sealed class RecordUserData : UserData
	{
		internal const string ClassElementName = "USERDATA";

		/// <summary>
		/// Lets the shared UserData reading and writing use the "USERDATA" element name.
		/// </summary>
		internal override string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary>
		/// Create new empty instance
		/// </summary>
		public RecordUserData()
			: base()
		{
		}

		internal RecordUserData(XmlReader reader)
			: base(reader)
		{
		}
	}

}
