/*
 * Normalises server URLs so their path ends with '/', and appends relative service paths to such
 * URLs. AppendRelativeUri refuses a URL whose path lacks the slash, so a URL must pass through
 * CreateValidServerUrl first.
 */
using System;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Pomocné metody pro práci s URL serveru
    /// </summary>
    internal static class UriHelper
    {
        /// <summary>
        /// Vrací validní URL
        /// </summary>
        /// <param name="serverUrl"></param>
        internal static System.Uri CreateValidServerUrl(string serverUrl)
        {
            if (serverUrl.EndsWith("/"))
                return new System.Uri(serverUrl);
            else
                return new System.Uri(serverUrl + "/");
        }

        internal static System.Uri CreateValidServerUrl(System.Uri serverUrl)
        {
            if (serverUrl.AbsolutePath.EndsWith("/"))
                return serverUrl;
            else
                return new System.Uri(serverUrl.ToString() + "/");
        }

        internal static string AppendRelativeUri(System.Uri sourceUri, string relativeUri)
        {
            _CheckValidServerUrl(sourceUri);
            return sourceUri.ToString() + relativeUri;
        }

        /// <summary>
        /// Zkontroluje daný string a zajisté že končí znakem '/'
        /// </summary>
        /// <param name="serverUrl"></param>
        private static void _CheckValidServerUrl(string serverUrl)
        {
            // Throws InvalidOperationException rather than joining the paths without a separator.
            if (!serverUrl.EndsWith("/")) throw new InvalidOperationException(string.Format("URL {0} is not valid.", serverUrl));
        }

        private static void _CheckValidServerUrl(System.Uri serverUrl)
        {
            _CheckValidServerUrl(serverUrl.AbsolutePath);
        }
    }
}
