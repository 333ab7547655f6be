namespace Velmetia.WS.ServiceGate
{
	using System.IO;
	using System.Xml;

	/// <summary>
	/// Properties of user of the Velmetia.Srv.Gate.Gate version 2.
	/// </summary>
	public class UserMessageData : UserData
	{
        #region Velmetia.WS.ServiceGate.Configuration.XmlConfigEntity members

        /// <summary>
        /// Lower-case "message" must match the element name UserActionRequest.ReadMessageContent
        /// compares against.
        /// </summary>
        internal const string ClassElementName = "message";

        internal override string GetClassElementName()
        {
            return ClassElementName;
        }

        #endregion Velmetia.WS.ServiceGate.Configuration.XmlConfigEntity members

		#region Constructors

		/// <summary>Creates new instance of UserMessageData class.</summary>
		public UserMessageData()
			: base()
		{ }

		#endregion Constructors

		/// <summary>Creates new instance of UserMessageData class from XmlReader.</summary>
		/// <param name="reader">XmlReader with data of class.</param>
		internal UserMessageData(XmlReader reader)
			: base(reader)
		{ }

		#region Internal methods and elements

		/// <summary>Creates XmlReader for xml data in the given stream.</summary>
		/// <param name="stream">Stream with XML data for reader.</param>
		/// <returns>New instance of XmlReader class.</returns>
		internal override XmlReader CreateReaderInstance(Stream stream)
		{
			// Delegates unchanged to the base reader factory.
			return base.CreateReaderInstance(stream);
		}

		/// <summary>Creates XmlReader for xml data in the given text reader.</summary>		
		/// <param name="textReader">Text reader with XML data for reader.</param>
		/// <returns>New instance of XmlReader class.</returns>
		internal override XmlReader CreateReaderInstance(TextReader textReader)
		{
			// Delegates unchanged to the base reader factory.
			return base.CreateReaderInstance(textReader);
		}
		#region Reader setting

		internal override XmlReaderSettings FragmentReaderSettings
		{
			get { return _FragmentReaderSettings; }
		}

		/// <summary>
		/// A single settings object is shared by every instance, so it must not be changed after
		/// creation.
		/// </summary>
		private static readonly XmlReaderSettings _FragmentReaderSettings = _CreateFragmentReaderSettings();

		private static XmlReaderSettings _CreateFragmentReaderSettings()
		{
			// Fragment conformance accepts several top-level nodes. Comments, processing
			// instructions and whitespace are kept as nodes rather than dropped.
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = false;
			settings.IgnoreProcessingInstructions = false;
			settings.IgnoreWhitespace = false;
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			return settings;
		}

		#endregion Reader setting

		#endregion Internal methods and elements
	}
}
