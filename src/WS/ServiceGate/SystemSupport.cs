namespace Velmetia.WS.ServiceGate
{
	/// <summary>
	/// Supporting service for common system operations.
	/// </summary>
	internal static class SystemSupport
	{
		#region Internal methods and elements

		/// <summary>
		/// Trye parse integer value to reseult or if parsing fails return false.
		/// </summary>
		/// <param name="s">String value to parsing.</param>
		/// <param name="result">Result of parsing.</param>
		/// <returns>True if parsing succeeded, or false if parsing failed.</returns>
		public static bool TryParseInt32(string s, out int result)
		{
			// Uses the current culture with integer style: surrounding whitespace and a sign are
			// allowed, group separators are not. For example, "1,000" fails. On failure, result is
			// 0.
			return int.TryParse(s, out result);
		}

		#endregion
	}
}
