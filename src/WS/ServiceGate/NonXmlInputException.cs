/*
 * Builds the message of a parse-failure exception. The message quotes the input that failed, taken
 * from the source string or reread from the source file, and cuts it to MaxInputLengthInMessage
 * characters.
 */
using System;
using System.IO;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Exception which informs inability to process an input as an XML document.
    /// </summary>
    public class NonXmlInputException : ServiceGateException
    {
        #region Class members
        internal const int MaxInputLengthInMessage = 1000;
        #endregion Class members

        internal NonXmlInputException(FileStream sourceFileStream, string sourceString, Exception innerException)
            : base(_GetMessage(sourceFileStream, sourceString, innerException), innerException)
        {
        }

        internal static string _GetMessage(FileStream sourceFileStream, string sourceString, Exception innerException)
        {
            string inputText;

            // A non-empty string takes priority over the stream, and a stream still at position
            // zero counts as empty input.
            if (!string.IsNullOrEmpty(sourceString))
            {
                inputText = sourceString;
            }
            else if (sourceFileStream != null && sourceFileStream.Position > 0)
            {
                // Remember actual file stream position
                long actualPosition = sourceFileStream.Position;
                //  Go to the beginning of the file
                sourceFileStream.Seek(0, SeekOrigin.Begin);
                // Read the input data
                StreamReader reader = new StreamReader(sourceFileStream);
                // The stream is rewound and the whole file is read, then the position is restored
                // so the caller's stream is left where it was.
                inputText = reader.ReadToEnd();
                // Restore the position of the stream
                sourceFileStream.Seek(actualPosition, SeekOrigin.Begin);
            }
            else
            {
                inputText = "<Empty input data>";
            }

            // {1} takes the inner exception's message and {0} takes the input text; innerException
            // must not be null, since its Message is read.
            return string.Format("Error while parsing input XML data. Inner exception message: «{1}». Source Input Data: {0}", 
                _GetInputDataString(inputText), innerException.Message);
        }

        private static string _GetInputDataString(string sourceString)
        {
            string inputDataString;
            // Example: a 1500-character input becomes its first 997 characters plus "...", exactly
            // 1000 in all. An input of 1000 characters or fewer is kept whole.
            if (sourceString.Length > MaxInputLengthInMessage)
            {
                inputDataString = sourceString.Substring(0, MaxInputLengthInMessage - 3) + "...";
            }
            else
            {
                inputDataString = sourceString;
            }
            return inputDataString;
        }
    }
}
