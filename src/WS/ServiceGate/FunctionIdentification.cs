using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Identification of a function to be called.
	/// </summary>
	public sealed class FunctionIdentification
	{
		private string _ActionName;
		/// <summary>
		/// The internal name of the function in some class. This value is the name of the file
		/// in which the function has been stored in the database (extension of the file cannot be added here).
		/// Name starts with a letter. Class name is case insensitive. For example <c>"CreateShortName"</c>.
		/// </summary>
		/// <value>A <c>string</c> with the class action name.</value>
		public string ActionName 
		{ 
			get { return _ActionName; } 
			set { _ActionName = value; } 
		}

		private int _ClassId;
		/// <summary>
		/// The internal number (ID) of the class to which the function belongs. Set this property to <c>zero</c> if are sending <see cref="FunctionId">FunctionId</see>.
		/// </summary>
		/// <value>A <c>int</c> with the class ID.</value>
		public int ClassId 
		{ 
			get { return _ClassId; } 
			set { _ClassId = value; } 
		}

		private int _FunctionId;
		/// <summary>
		/// The internal unique ID of the function in the database. Set this property to <c>zero</c> if are sending <see cref="ActionName">ActionName</see> and <see cref="ClassId">ClassId</see>.
		/// </summary>
		/// <value>A <c>int</c> with the function ID.</value>
		public int FunctionId 
		{ 
			get { return _FunctionId; } 
			set { _FunctionId = value; } 
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionIdentification" /> class.
		/// </summary>
		public FunctionIdentification()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionIdentification" /> class.
		/// </summary>
		/// <param name="functionId">External function identification.</param>
		public FunctionIdentification(int functionId)
		{
			FunctionId = functionId;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionIdentification" /> class.
		/// </summary>
		/// <param name="classId">External class identification.</param>
		/// <param name="actionName">Function name.</param>
		public FunctionIdentification(int classId, string actionName)
		{
			ClassId = classId;
			ActionName = actionName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionIdentification" /> class.
		/// </summary>
		/// <param name="reader">The XML reader from which to obtain the output function identification.</param>
		public FunctionIdentification(XmlReader reader)
		{
			// A missing attribute yields 0 through the default argument, which is the value Write
			// leaves out, so a zero id survives the XML round trip. The reader is not moved.
			FunctionId = XmlGateConvert.ToInt32(reader.GetAttribute("FUNCTIONID"), 0);
			ClassId = XmlGateConvert.ToInt32(reader.GetAttribute("CLASSID"), 0);
			// GetAttribute returns null for a missing attribute, so an empty ActionName comes back
			// as null.
			ActionName = reader.GetAttribute("FUNCTIONNAME");
		}

		/// <summary>
		/// Writes this <b>FunctionIdentification</b> instance to the specified <see cref="XmlWriter">XML writer</see>.
		/// </summary>
		/// <param name="writer">The XML writer to which the function identification data are to be serialized.</param>
		internal void Write(XmlWriter writer)
		{
			// Only positive ids are written. Zero, the documented "not sent" value, and negative
			// ids are left out and read back as 0.
			if (FunctionId > 0) writer.WriteAttributeString("FUNCTIONID", XmlGateConvert.ToString(FunctionId));
			if (ClassId > 0) writer.WriteAttributeString("CLASSID", XmlGateConvert.ToString(ClassId));
			// An empty name is left out like a null one.
			if (!string.IsNullOrEmpty(ActionName)) writer.WriteAttributeString("FUNCTIONNAME", ActionName);
		}
	}
}
