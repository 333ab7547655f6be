using System;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Explicit attribute list used by declaration of explicit attributes in request xml.
	/// </summary>
	public sealed class ExplicitAttributeList : EntityList<ExplicitAtrribute>
	{
        /// <summary>
        /// Gets the name of the class element.
        /// </summary>
        /// <returns>The class element name.</returns>
		public override string GetClassElementName()
		{
			// The list is written and read under this element name, which Include matches on.
			return ClassElementName;
		}
        #region Public members
        internal const String ClassElementName = "explicitAttributes";
        #endregion
	}
}
