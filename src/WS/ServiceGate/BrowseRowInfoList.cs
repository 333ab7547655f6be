using System.Collections.Generic;
using System.Collections;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Additional info to <see cref="BrowseColumnInfo"/>: Rows info. The item of content (data) rows returns
	/// <see cref="BrowseDataRowInfo"/>.
	/// </summary>
	public sealed class BrowseRowInfoList : ServiceGateList<BrowseRowInfo>
	{
		internal BrowseRowInfoList(IEnumerable<BrowseRowInfo> collection) : base(collection)
		{ }


		/// <summary>
		/// If groups were requested (<see cref="Browse.IncludeGroup"/>), it tells if whether rows retorted by
		/// this call or until now (that case if result set ditributed) include groups.
		/// </summary>
		public bool GroupRowsDefined
		{
			get { return _GroupRowsDefined; }
			set { _GroupRowsDefined = value; }
		}
		bool _GroupRowsDefined = false;

		/// <summary>
		/// If groups were requested (<see cref="Browse.IncludeGroup"/>), it tells if whether all rows retorted
		/// by this call or until now (that case if result set ditributed) are only groups.
		/// </summary>
		public bool GroupRowsOnly
		{
			get { return _GroupRowsOnly; }
			set { _GroupRowsOnly = value; }
		}
		bool _GroupRowsOnly = false;


		/// <summary>
		/// Expands the incidence list into a full array and copies both group flags to the result.
		/// </summary>
		internal static BrowseRowInfoList CreateFromIncidence(BrowseRowInfoIncidenceList rowsInfoIncidence)
		{
			BrowseRowInfoList ret = new BrowseRowInfoList(rowsInfoIncidence.CreateFullArray());
			ret.GroupRowsDefined = rowsInfoIncidence.GroupRowsDefined;
			ret.GroupRowsOnly = rowsInfoIncidence.GroupRowsOnly;
			return ret;
		}
	}
}
