using System;
using System.Linq;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Information about Server version and build
    /// </summary>
    public sealed class ServerVersionInfo
    {
        /// <summary>
        /// Originální hodnota verze, kde byl použit nějaký nestandardní oddělovač než tečka
        /// </summary>
        private readonly string _OriginalStringValue;

        /// <summary>
        /// Construction from a server version string. Exactly in format like "43.0" or "43.0.0"
        /// </summary>
        public ServerVersionInfo(string version)
        {
            var parts = version.Split(new char[] { '.' });
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                // Empty parts count as zero, so "43." reads as 43.0.
                if (string.IsNullOrWhiteSpace(part)) part = "0";
                int number;
                if (SystemSupport.TryParseInt32(part, out number))
                {
                    if (i == 0)
                        this.Version = number;
                    else if (i == 1)
                        this.Patch = number;
                    else if (i == 2)
                        this.HotPatch = number;
                }
                else
                {
                    // One part that is not numeric resets every field and keeps the raw string;
                    // "43-1" is then returned by ToString unchanged.
                    this.Version = 0;
                    this.Patch = 0;
                    this.IsPatch = false;
                    this.HotPatch = 0;
                    this._OriginalStringValue = version;
                    break;
                }
            }

            // IsPatch is recomputed after the loop, so the false set on failure is overwritten; it
            // is true when Version is nonzero and HotPatch is 0, e.g. "43.1".
            this.IsPatch = (this.Version != 0 && this.HotPatch == 0);
            if (string.IsNullOrEmpty(this._OriginalStringValue))
                this.SystemVersion = new System.Version(this.Version, this.Patch, this.HotPatch);
        }
        
        /// <summary>
        /// Vrací klon tohoto objektu
        /// </summary>
        /// <returns></returns>
        internal ServerVersionInfo Clone()
        {
            // Goes through the string form, so raw unparsed values are kept; null version input
            // would throw on Split.
            return new ServerVersionInfo(this.ToString());
        }

        /// <summary>
        /// Haupt version
        /// </summary>
        public int Version { get; }
        /// <summary>
        /// Patch version
        /// </summary>
        public int Patch { get; }
        /// <summary>
        /// Hot Patch version
        /// </summary>
        public int HotPatch { get; }
        /// <summary>
        /// Version is Patch (when <see cref="HotPatch"/> == 0)
        /// </summary>
        public bool IsPatch { get; }

        /// <summary>
        /// Systémový objekt verze těchto 3 hodnot
        /// </summary>
        public System.Version SystemVersion { get; }

        /// <summary>
        /// Vrací string danou verze, pokud je <see cref="HotPatch"/> > 0, pak potom jako pole budou 3 prvky: Version, Patch, HotPatch.
        /// Pokud je <see cref="HotPatch"/> = 0, pak jsou pouze 2 prvky: Version, Patch.
        /// </summary>
        /// <param name="versionSeparator">Defaultní je Tečka dle standardu, ale voleně lze nastavit oddělovač verzí na jakýkoli jiný prvek</param>
        /// <param name="includeZeroHotPatch">Pokud je <see cref="HotPatch"/> = 0, pak tato hodnota udává, zda se tato nevýznamná hodnota HotPatch verze vypíše</param>
        /// <returns></returns>
        internal string ToString(string versionSeparator, bool includeZeroHotPatch)
        {
            if (string.IsNullOrEmpty(this._OriginalStringValue))
            {
                // Each part is padded to two digits: 5.2 becomes "05.02", and with the hot patch
                // "05.02.00".
                var result = this.Version.ToString().PadLeft(2, '0') + versionSeparator +
                        this.Patch.ToString().PadLeft(2, '0');
                if (!this.IsPatch || includeZeroHotPatch)
                    result += versionSeparator + this.HotPatch.ToString().PadLeft(2, '0');
                return result;
            }
            else
            {
                return this._OriginalStringValue;
            }
        }

        /// <summary>
        /// Vrací string <see cref="ToString(string, bool)"/> с oddělovačem = tečka a s hodnotou HotPatch i pokud je zero.
        /// </summary>
        public override string ToString()
        {
            // Always includes the hot patch, e.g. "43.0" becomes "43.00.00", which parses back to
            // the same values.
            return this.ToString(".", true);            
        }

        /// <summary>
        /// Testuje hodnoty této verze, jako jsou Version, Patch, HotPatch a nikoliv objekt porovnání jako Reference.
        /// Zda je daná hodnota jako tato instance.
        /// Ntestuje na <see cref="SystemVersion"/>
        /// </summary>
        /// <param name="versionToCompare"></param>
        /// <returns></returns>
        internal bool EqualsInValues(ServerVersionInfo versionToCompare)
        {
            if (string.IsNullOrEmpty(this._OriginalStringValue))
            {
                // Only the numeric fields are compared, and only with a parsed argument; the
                // argument must not be null.
                return (string.IsNullOrEmpty(versionToCompare._OriginalStringValue) &&
                    this.Version == versionToCompare.Version &&
                    this.Patch == versionToCompare.Patch &&
                    this.HotPatch == versionToCompare.HotPatch);
            }
            else
            {
                // Raw values are compared by their text. A parsed argument formats as padded
                // numbers, so it never equals a raw one.
                return (this.ToString() == versionToCompare.ToString());
            }
        }
    }
}
