namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Incidence form of <see cref="BrowseRowInfo"/>.
	/// </summary>
	public sealed class BrowseRowInfoIncidence : EntityIndexIncidence<BrowseRowInfo>
	{
		/// <summary>
		/// Element name used when one row info is written in incidence form.
		/// </summary>
		internal const string ClassElementName = "rowInfoIncidence";
		/// <summary>
		/// See base.
		/// </summary>
		/// <returns></returns>
		public override string GetClassElementName()
		{
			return ClassElementName;
		}

		/// <summary> See base. </summary>
		/// <param name="item"></param>
		public BrowseRowInfoIncidence(BrowseRowInfo item) : base(item)
		{
		}

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseRowInfoIncidence()
		{
		}

	}
}
