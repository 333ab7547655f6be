/*
 * Response of the UserAction service whose XML body carries content only on failure. For
 * ResponseState.Failure it writes and reads the error through the base class helpers; for any
 * other state the body stays empty.
 */
namespace Velmetia.WS.ServiceGate
{
	using System.Xml;

	/// <summary>
	/// Reponse for UserAction service.
	/// </summary>
	public class UserActionResponse : ServiceGateResponse
	{
		/// <summary>
		/// Root element name.
		/// </summary>
		public const string RootElementName = "USERACTIONRESULT";

		/// <summary>Returns value of RootElementName constant.</summary>	 
		/// <seealso cref="ServiceGateRequest{T}.GetRootElementName"/>
		public override string GetRootElementName()
		{
			return RootElementName;
		}

		internal override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);
		}

		internal override void WriteRootAttributes(XmlWriter writer)
		{
			base.WriteRootAttributes(writer);
		}

		internal override void WriteMessageContent(XmlWriter writer)
		{
			if (State == ResponseState.Failure)
			{
				WriteError(writer);
			}
		}

		internal override void ReadMessageContent(XmlReader reader)
		{
			// Depends on State already being set when content is read; otherwise nothing is
			// consumed here.
			if (State == ResponseState.Failure)
			{
				ReadFailureMessage(reader);
			}
		}
	}
}
