namespace Velmetia.WS.ServiceGate
{
	using System.Text;
	using System.IO;
	
	/// <summary>
	/// Supporting service for writing and reading of the files.
	/// </summary>
	internal static class FileSupport
	{
		#region Internal methods and elements

		/// <summary>
		/// Writes string value into file (encoding is used).
		/// </summary>
		/// <param name="path">Path to file.</param>
		/// <param name="contents">Value for writing to file.</param>
		/// <param name="encoding">Encoding.</param>
		internal static void WriteAllText(string path, string contents, Encoding encoding)
		{
			// Creates the file or overwrites it completely. The target directory must already
			// exist.
			File.WriteAllText(path, contents, encoding);
		}

		/// <summary>
		/// Writes bytes to file.
		/// </summary>
		/// <param name="path">Path to file.</param>
		/// <param name="bytes">Data for writting to file.</param>
		public static void WriteAllBytes(string path, byte[] bytes)
		{
			// Replaces any existing file content. The directory must already exist.
			File.WriteAllBytes(path, bytes);
		}

		/// <summary>
		/// Append string value into file.
		/// </summary>
		/// <param name="path">Path to file.</param>
		/// <param name="contents">Value for writing to file.</param>
		internal static void AppendAllText(string path, string contents)
		{
			// Creates the file if it is missing and writes UTF-8 without a byte order mark.
			File.AppendAllText(path, contents);
		}

		#endregion
	}
}
