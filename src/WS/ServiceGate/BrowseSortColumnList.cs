namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Represents a list of <see cref="BrowseSortColumn"/>.
	/// </summary>
	public sealed class BrowseSortColumnList : EntityList<BrowseSortColumn>
	{
		/// <summary>
		/// Class element name.
		/// </summary>
		internal const string ClassElementName = "sortColumns";


		/// <summary>
		/// Gets class element name.
		/// </summary>
		/// <returns>Class element name.</returns>
		public override string GetClassElementName()
		{
			// This is the wrapper element name for the list, distinct from the "sortColumn" name
			// of each item.
			return ClassElementName;
		}

	}	// sealed class BrowseSortColumnList

}	// namespace Velmetia.WS.ServiceGate
