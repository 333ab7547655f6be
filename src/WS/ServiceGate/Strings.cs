using System;
using System.Linq;
using System.Xml;

namespace Velmetia.WS.ServiceGate
{
    internal static class Strings
    {
        /// <summary>
        /// Změní první písmeno řetezce na malé. Chyba u null nebo prázdného řetezce
        /// </summary>
        /// <param name="s">řetězec, který chceme upravit (lower)</param>
        internal static string FirstCharToLower(this string s)
        {
            // Uses the current culture. An empty string throws IndexOutOfRange, and null throws
            // NullReference.
            return s[0].ToString().ToLower() + s.Substring(1, s.Length - 1);
        }
        /// <summary>
        /// Změní první písmeno řetezce na velké. Chyba u null nebo prázdného řetezce
        /// </summary>
        /// <param name="s">řetězec, který chceme upravit</param>
        internal static string FirstCharToUpper(string s)
        {
            // Uses the current culture. An empty string throws IndexOutOfRange, and null throws
            // NullReference.
            return s[0].ToString().ToUpper() + s.Substring(1, s.Length - 1);
        }
        /// <summary>
        /// Nahradí null prázdným řetězcem "".
        /// </summary>
        /// <param name="s"></param>
        /// <returns>string</returns>
        internal static string NullString(string s)
        {
            if (s == null)
                return string.Empty;
            return s;
        }



        /// <summary>
        /// Odebere znaky ze vstupního textu, které nejsou povoleny XML specifikací.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static string RemoveInvalidXmlChars(string text)
        {
            // Null and empty strings are returned as they are, so null stays null.
            if (string.IsNullOrEmpty(text)) return text;

            // A surrogate pair is kept whole; a lone half is removed.
            char[] validXmlChars = text.Where((c, i) => XmlConvert.IsXmlChar(c) || char.IsSurrogatePair(text, i) || (i > 0 && char.IsSurrogatePair(text, i - 1))).ToArray();
            return new string(validXmlChars);
        }
    }
}
