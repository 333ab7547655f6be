/*
 * Binds the list of index ranges to the ranges element name, which EntityList reads and writes
 * around its range children.
 */
using System.Collections.Generic;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// List of <seealso cref="MERGE/SOURCE/DATA/SEASON/RANGES/"/> elements.
    /// </summary>
    public class IndexRangeList : EntityList<IndexRange>
    {
        internal const string ClassElementName = "ranges";

        public override string GetClassElementName()
        {
            return ClassElementName;
        }
    }
}
