namespace Velmetia.WS.ServiceGate
{
	using System.Xml;

	/// <summary>
	/// Supporting service for writing of common types to XML.
	/// </summary>
	internal static class ServiceGateWriter
	{
		#region Internal methods and elements

		#region Common types writing

		internal static void WriteTextOrRecord(XmlWriter writer, object value)
		{
			// DataRecord and InputFile write their own markup. Any other value becomes text
			// through XmlGateConvert, and WriteString escapes it.
			if (value is DataRecord)
			{
				((DataRecord)value).Write(writer);
			}
			else if (value is InputFile)
			{
				((InputFile)value).Write(writer);
			}
			else
			{
				writer.WriteString(XmlGateConvert.ToString(value));
			}
		}

		#endregion Common types writing

		#region Common entity writing

		/// <summary>
		/// Writes all entities into writer (if entity != null).
		/// </summary>
		/// <param name="writer">Writer to which data will be written.</param>
		/// <param name="entities">List of entities for writing (the order is preserved, back order can be used for closing).</param>
		internal static void WriteEntities(XmlWriter writer, params IXmlEntity[] entities)
		{
			// Null entries are skipped and the rest are written in the order given.
			foreach (IXmlEntity entity in entities)
			{
				if (entity != null)
					entity.Write(writer);
			}	
		}

		#endregion Common entity writing

		#endregion
	}
}
