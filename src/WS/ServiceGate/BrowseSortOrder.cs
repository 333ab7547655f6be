using System.Collections.Generic;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Sort order of a browse given by its sort columns.
	/// </summary>
	public sealed class BrowseSortOrder
	{
		internal const string ClassElementName = "sortOrder";

		/// <summary>
		/// The columns the browse is sorted by.
		/// </summary>
		public BrowseSortColumnList SortColumns
		{
			get { return _SortColumns; }
			set { _SortColumns = value; }
		}
		BrowseSortColumnList _SortColumns;

		/// <summary> Plain constructor allowing member initialization. </summary>
		public BrowseSortOrder()
		{
			this.SortColumns = new BrowseSortColumnList();
		}

		/// <summary>
		/// Sort order by a single column.
		/// </summary>
		/// <param name="sortColumnName"></param>
		/// <param name="direction"></param>
		public BrowseSortOrder(string sortColumnName, SortingDirection direction)
		{
			this.SortColumns = new BrowseSortColumnList();
			this.SortColumns.Add(new BrowseSortColumn(sortColumnName, direction));
		}

		/// <summary>
		/// Sort order by the given columns.
		/// </summary>
		/// <param name="sortColumns"></param>
		public BrowseSortOrder(IEnumerable<BrowseSortColumn> sortColumns)
		{
			this.SortColumns = new BrowseSortColumnList();
			this.SortColumns.AddRange(sortColumns);
		}

		/// <summary>
		/// At least one child element is required; an empty sortOrder throws.
		/// </summary>
		internal BrowseSortOrder(XmlReader reader)
		{
			XmlReadingSupport.CheckElement(reader, ClassElementName);

			if (XmlReadingSupport.MoveToFirstChildElement(reader))
			{	// <sortColumns>
				int depth = reader.Depth;
				while (reader.Depth == depth)
				{
					switch (reader.Name)
					{
						case "sortColumns":
							// A repeated sortColumns element replaces the earlier list rather than
							// adding to it.
							this.SortColumns = new BrowseSortColumnList();
							this.SortColumns.Read(reader);
							break;

						default:
							ThrowHelper.UnexpectedElement(reader, "sortColumns");
							break;
					}
				}
				reader.ReadEndElement();
			}
			else
			{
				throw new ServiceGateException("Child elements expected.");
			}
		}

		internal void Write(XmlWriter writer)
		{
			writer.WriteStartElement(ClassElementName);
			// With a null list only an empty sortOrder element is written, which this reader then
			// rejects.
			if (this.SortColumns != null) this.SortColumns.Write(writer);
			writer.WriteEndElement();
		}
	}
}
