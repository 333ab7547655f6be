/*
 * Maps a fixed set of connection-string keywords onto typed properties, so callers can use either
 * the string form or the properties. Every property setter writes the base builder's entry under
 * the keyword's canonical name and then updates a cached field, and the indexer converts incoming
 * objects before routing them to those setters. Reads come from the cached fields, while presence
 * checks ask the base store. GetLogOnInfo, SetLogOnInfo, GetConnectorSettings and
 * SetConnectorSettings translate between that store and the ILogOnInfo and
 * ServiceGateConnectorSettings objects. Keyword matching is case-insensitive everywhere.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    public sealed class ServiceGateConnectionStringBuilder : DbConnectionStringBuilder
    {
        #region implementation
        /// <summary>
        /// Each member name is also the canonical keyword spelling. The members keep the default
        /// numbering 0..n-1 in declared order, because that number is used as an index into
        /// _ValidKeywords and as the loop counter in Clear.
        /// </summary>
        private enum Keyword
        {
            ServerUrl,
            UserConfig,
            Language,
            DbProfile,
            LoginName,
            Password,
            SessionExpiration,
            RequestTimeout,
            TOTPCode
        }

        /// <summary>
        /// Maps a keyword in any letter case to its enum member, for example "dbprofile" to
        /// DbProfile. It is filled once by the static constructor.
        /// </summary>
        private static readonly Dictionary<string, Keyword> _Keywords;
        /// <summary>
        /// Holds the canonical keyword names, indexed by the enum's numeric value. Base entries are
        /// always read and written under these spellings.
        /// </summary>
        private static readonly string[] _ValidKeywords;
        /// <summary>
        /// The cached typed values below mirror the base entries. They are null (or TimeSpan.Zero)
        /// before a keyword is first set, and string.Empty (or TimeSpan.Zero) after Remove or
        /// Clear.
        /// </summary>
        private string _ServerUrl;
        private string _DbProfile;
        private TimeSpan _RequestTimeout;
        private string _LoginName;
        private TimeSpan _SessionExpiration;
        private string _UserConfig;
        private string _Password;
        private string _TOTPCode;
        private string _Language;
        #endregion implementation

        #region private methods
        /// <summary>
        /// Builds both lookup tables from Enum.GetValues. The cast Enum.ToObject(typeof(Keyword),
        /// i) pairs the i-th name with value i, so the tables only agree while the enum stays
        /// numbered 0..n-1 in declared order.
        /// </summary>
        static ServiceGateConnectionStringBuilder()
        {
            var allKeywords = (Keyword[])Enum.GetValues(typeof(Keyword));
            _ValidKeywords = new string[allKeywords.Length];


            for ( int i = 0; i < allKeywords.Length; i++ )
            {
                _ValidKeywords[i] = allKeywords[i].ToString();
            }

            _Keywords = new Dictionary<string, Keyword>(
                50,
                StringComparer.OrdinalIgnoreCase);


            for ( int i = 0; i < _ValidKeywords.Length; i++ )
            {
                _Keywords.Add(_ValidKeywords[i], (Keyword)Enum.ToObject(typeof(Keyword), i));
            }
        }

        /// <summary>
        /// Returns the cached typed value rather than the stored string. SessionExpiration and
        /// RequestTimeout therefore come back as TimeSpan, and an unset string keyword comes back
        /// as null.
        /// </summary>
        private object _GetAt(Keyword index)
        {
            switch ( index )
            {
                case Keyword.ServerUrl: return this.ServerUrl;
                case Keyword.UserConfig: return this.UserConfig;
                case Keyword.Language: return this.Language;
                case Keyword.DbProfile: return this.DbProfile;
                case Keyword.LoginName: return this.LoginName;
                case Keyword.Password: return this.Password;
                case Keyword.SessionExpiration: return this.SessionExpiration;
                case Keyword.RequestTimeout: return this.RequestTimeout;
                case Keyword.TOTPCode: return this.TOTPCode;

                default:
                    throw _KeywordNotSupported(_ValidKeywords[(int)index]);
            }
        }

        /// <summary>
        /// Resolves a keyword case-insensitively. A null keyword is rejected, and an unknown
        /// keyword raises ArgumentException with the text "Keyword '…' not supported.".
        /// </summary>
        private Keyword _GetIndex(string keyword)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(keyword, nameof(keyword));
            #endregion Validate arguments

            Keyword index;
            if ( !_Keywords.TryGetValue(keyword, out index) )
            {
                throw _KeywordNotSupported(keyword);
            }
            return index;
        }
        /// <summary>
        /// An unknown keyword returns false instead of throwing. The cached field is reset only
        /// when the base store actually held an entry under the canonical name, so removing an
        /// unset keyword leaves the field as it was.
        /// </summary>
        public override bool Remove(string keyword)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(keyword, nameof(keyword));
            #endregion Validate arguments

            Keyword index;
            if ( _Keywords.TryGetValue(keyword, out index) && base.Remove(_ValidKeywords[(int)index]) )
            {
                _Reset(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores a field to its cleared value: strings become string.Empty and time spans become
        /// TimeSpan.Zero.
        /// </summary>
        private void _Reset(Keyword index)
        {
            switch ( index )
            {
                case Keyword.ServerUrl: _ServerUrl = string.Empty; break;
                case Keyword.UserConfig: _UserConfig = string.Empty; break;
                case Keyword.Language: _Language = string.Empty; break;
                case Keyword.DbProfile: _DbProfile = string.Empty; break;
                case Keyword.LoginName: _LoginName = string.Empty; break;
                case Keyword.Password: _Password = string.Empty; break;
                case Keyword.SessionExpiration: _SessionExpiration = TimeSpan.Zero; break;
                case Keyword.RequestTimeout: _RequestTimeout = TimeSpan.Zero; break;
                case Keyword.TOTPCode: _TOTPCode = string.Empty; break;


                default: 
                    throw _KeywordNotSupported(_ValidKeywords[(int)index]);
            }
        }

        /// <summary>
        /// Stores the flag as bool.TrueString or bool.FalseString, the spellings that
        /// _ConvertToBoolean accepts first.
        /// </summary>
        private void _SetValue(string keyword, bool value)
        {
            base[keyword] = (value ? bool.TrueString : bool.FalseString);
        }

        /// <summary>
        /// The number is written in the invariant culture, as it is read back.
        /// </summary>
        private void _SetValue(string keyword, int value)
        {
            base[keyword] = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the string unchanged under the given keyword.
        /// </summary>
        private void _SetValue(string keyword, string value)
        {
            base[keyword] = value;
        }

        /// <summary>
        /// An unknown keyword yields false instead of an exception. A known one is checked under
        /// its canonical spelling.
        /// </summary>
        public override bool ShouldSerialize(string keyword)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(keyword, nameof(keyword));
            #endregion Validate arguments

            Keyword index;
            return _Keywords.TryGetValue(keyword, out index) && base.ShouldSerialize(_ValidKeywords[(int)index]);
        }

        /// <summary>
        /// Reports whether TryGetValue finds the keyword under its canonical name. The Get methods
        /// use this so that a keyword that was never set leaves the target object's own default in
        /// place.
        /// </summary>
        private bool _ContainsValue(Keyword keyword)
        {
            object value;
            if ( this.TryGetValue(_ValidKeywords[(int)keyword], out value) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A non-string value goes through IConvertible.ToBoolean with the invariant culture. A
        /// string is matched case-insensitively against "True"/"yes" and "False"/"no", first as
        /// given and then trimmed. For example, " Yes " becomes true on the trimmed pass, while "1"
        /// falls through to bool.Parse and throws FormatException.
        /// </summary>
        private static bool _ConvertToBoolean(object value)
        {
            var s = value as string;
            if ( s == null )
            {
                bool result;
                try
                {
                    result = ((IConvertible)value).ToBoolean(CultureInfo.InvariantCulture);
                }
                catch ( InvalidCastException e )
                {
                    // Only InvalidCastException, which includes a value that does not implement
                    // IConvertible, is rewrapped. Other conversion errors propagate unchanged.
                    throw ThrowHelper.ConvertFailed(value.GetType(), typeof(bool), e);
                }
                return result;
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals(s, bool.TrueString) ||
                        StringComparer.OrdinalIgnoreCase.Equals(s, "yes") )
            {
                return true;
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals(s, bool.FalseString) ||
                        StringComparer.OrdinalIgnoreCase.Equals(s, "no") )
            {
                return false;
            }
            else
            {
                var sTrim = s.Trim();

                if ( StringComparer.OrdinalIgnoreCase.Equals(sTrim, bool.TrueString) ||
                        StringComparer.OrdinalIgnoreCase.Equals(sTrim, "yes") )
                {
                    return true;
                }
                if ( StringComparer.OrdinalIgnoreCase.Equals(sTrim, bool.FalseString) ||
                        StringComparer.OrdinalIgnoreCase.Equals(sTrim, "no") )
                {
                    return false;
                }

                return bool.Parse(s);
            }
        }

        /// <summary>
        /// Converts any IConvertible with the invariant culture, so a number such as 1.5 becomes
        /// "1.5" whatever the thread culture is. A value without IConvertible is reported through
        /// ThrowHelper.ConvertFailed.
        /// </summary>
        private static string _ConvertToString(object value)
        {
            try
            {
                return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
            }
            catch ( InvalidCastException e )
            {
                throw ThrowHelper.ConvertFailed(value.GetType(), typeof(string), e);
            }
        }

        /// <summary>
        /// Accepts any IConvertible, for example the string "30" or a boxed long. Only
        /// InvalidCastException is rewrapped, so a FormatException from "abc" or an
        /// OverflowException from an out-of-range number propagates as is.
        /// </summary>
        private static int _ConvertToInt32(object value)
        {
            int result;
            try
            {
                result = ((IConvertible)value).ToInt32(CultureInfo.InvariantCulture);
            }
            catch ( InvalidCastException e )
            {
                throw ThrowHelper.ConvertFailed(value.GetType(), typeof(int), e);
            }
            return result;
        }


        private static ArgumentException _KeywordNotSupported(string keyword)
        {
            return new ArgumentException(string.Format("Keyword '{0}' not supported.", keyword));
        }

        #endregion private methods

        #region public methods
        /// <summary>
        /// Chains to the string constructor with null, so nothing is parsed.
        /// </summary>
        public ServiceGateConnectionStringBuilder()
            : this((string)null)
        {
            
        }
        /// <summary>
        /// Only a non-empty string is assigned to ConnectionString. With null or empty input, every
        /// cached field stays at its initial null or TimeSpan.Zero.
        /// </summary>
        public ServiceGateConnectionStringBuilder(string connectionString)
        {
            if ( !string.IsNullOrEmpty(connectionString) )
            {
                this.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Copies only the keywords that are present into a new LogOnInfo. ServerUrl, UserConfig
        /// and the timeouts are not part of it, and AuthorizationToken stays unset.
        /// </summary>
        public ILogOnInfo GetLogOnInfo()
        {
            var result = new LogOnInfo();
            if ( this._ContainsValue(Keyword.DbProfile) ) result.DbProfile = this.DbProfile;
            if ( this._ContainsValue(Keyword.Language) ) result.Language = this.Language;
            if ( this._ContainsValue(Keyword.LoginName) ) result.LoginName = this.LoginName;
            if ( this._ContainsValue(Keyword.Password) ) result.Password = this.Password;
            if ( this._ContainsValue(Keyword.TOTPCode) ) result.TOTPCode = this.TOTPCode;
            return result;
        }

        /// <summary>
        /// Assigns all five values through the property setters, nulls included, so each one also
        /// updates the base entry.
        /// </summary>
        public void SetLogOnInfo(ILogOnInfo info)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(info, nameof(info));
            #endregion Validate arguments

            this.DbProfile = info.DbProfile;
            this.Language = info.Language;
            this.LoginName = info.LoginName;
            this.Password = info.Password;
            this.TOTPCode = info.TOTPCode;
        }

        /// <summary>
        /// RequestTimeout and UserConfigName are copied directly. Durability is encoded in
        /// SessionExpiration: Persistent becomes TimeSpan.Zero and Suspensive becomes its
        /// expiration. Any other enum value throws.
        /// </summary>
        public void SetConnectorSettings(ServiceGateConnectorSettings settings)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(settings, nameof(settings));
            #endregion Validate arguments

            this.RequestTimeout = settings.RequestTimeout;
            this.UserConfig = settings.UserConfigName;
            switch ( settings.SessionDurability )
            {
                case SessionDurabilityType.Persistent:
                    this.SessionExpiration = TimeSpan.Zero;
                    break;
                case SessionDurabilityType.Suspensive:
                    this.SessionExpiration = settings.SuspensiveSessionExpiration;
                    break;

                default: throw ThrowHelper.InvalidEnumValue(settings.SessionDurability);
            }
        }

        /// <summary>
        /// Decodes what SetConnectorSettings wrote. For example, "SessionExpiration=1800" yields
        /// Suspensive with 00:30:00, and 0 yields Persistent, so a Suspensive setting with a zero
        /// expiration reads back as Persistent. Keywords that are absent leave the new settings
        /// object's defaults.
        /// </summary>
        public ServiceGateConnectorSettings GetConnectorSettings()
        {
            var result = new ServiceGateConnectorSettings();
            if ( this._ContainsValue(Keyword.RequestTimeout) ) result.RequestTimeout = this.RequestTimeout;
            if ( this._ContainsValue(Keyword.UserConfig) ) result.UserConfigName = this.UserConfig;
            if ( this._ContainsValue(Keyword.SessionExpiration) )
            {
                if ( this.SessionExpiration != TimeSpan.Zero )
                {
                    result.SessionDurability = SessionDurabilityType.Suspensive;
                    result.SuspensiveSessionExpiration = this.SessionExpiration;
                }
                else
                {
                    result.SessionDurability = SessionDurabilityType.Persistent;
                }
            }
            return result;
        }


        #endregion public methods
        #region pseudo-public members

        /// <summary>
        /// The getter returns typed values through _GetAt. The setter converts a non-null value and
        /// sends it through the matching property setter.
        /// </summary>
        public override object this[string keyword]
        {
            get
            {
                Keyword index = _GetIndex(keyword);
                return _GetAt(index);
            }
            set
            {
                if ( value != null )
                {
                    switch ( _GetIndex(keyword) )
                    {
                        case Keyword.ServerUrl:
                            this.ServerUrl = _ConvertToString(value);
                            return;
                        case Keyword.UserConfig:
                            this.UserConfig = _ConvertToString(value);
                            return;
                        case Keyword.Language:
                            this.Language = _ConvertToString(value);
                            return;
                        case Keyword.DbProfile:
                            this.DbProfile = _ConvertToString(value);
                            return;
                        case Keyword.LoginName:
                            this.LoginName = _ConvertToString(value);
                            return;
                        case Keyword.Password:
                            this.Password = _ConvertToString(value);
                            return;
                        // The integer is taken as seconds, so 90 becomes 00:01:30, matching the
                        // whole seconds that the SessionExpiration setter stores.
                        case Keyword.SessionExpiration:
                            var sessionExpirationSec = _ConvertToInt32(value);
                            this.SessionExpiration = TimeSpan.FromSeconds(sessionExpirationSec);
                            return;
                        // The integer is taken as milliseconds, so "RequestTimeout=5000" gives a
                        // 5-second timeout.
                        case Keyword.RequestTimeout:
                            var requestTimeoutMsec = _ConvertToInt32(value);
                            this.RequestTimeout = TimeSpan.FromMilliseconds(requestTimeoutMsec);
                            return;
                        case Keyword.TOTPCode:
                            this.TOTPCode = _ConvertToString(value);
                            return;
                        default:
                            throw _KeywordNotSupported(keyword);
                    }
                }
                // A null value removes the keyword. Because this path never calls _GetIndex, an
                // unknown keyword is silently ignored here instead of throwing.
                this.Remove(keyword);
            }
        }
        #region public TimeSpan RequestTimeout { get set }
        /// <summary>
        /// Each setter writes the base entry before the cached field, so the connection string and
        /// the property stay in step.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return _ServerUrl;
            }
            set
            {
                _SetValue(Keyword.ServerUrl.ToString(), value);
                _ServerUrl = value;
            }
        }
        public string DbProfile
        {
            get
            {
                return _DbProfile;
            }
            set
            {
                _SetValue(Keyword.DbProfile.ToString(), value);
                _DbProfile = value;
            }
        }
        /// <summary>
        /// The value is stored as whole milliseconds with the fraction cut off, so 1.9 ms is stored
        /// as "1".
        /// </summary>
        public TimeSpan RequestTimeout
        {
            get
            {
                return _RequestTimeout;
            }
            set
            {
                _SetValue(Keyword.RequestTimeout.ToString(), (int)value.TotalMilliseconds);
                _RequestTimeout = value;
            }
        }
        /// <summary>
        /// Uživatelské jméno
        /// </summary>
        public string LoginName
        {
            get
            {
                return _LoginName;
            }
            set
            {
                _SetValue(Keyword.LoginName.ToString(), value);
                _LoginName = value;
            }
        }
        /// <summary>
        /// The value is stored as whole seconds cut toward zero, so 90.7 s is stored as "90" and
        /// reads back as 00:01:30 when parsed again.
        /// </summary>
        public TimeSpan SessionExpiration
        {
            get
            {
                return _SessionExpiration;
            }
            set
            {
                _SetValue(Keyword.SessionExpiration.ToString(), (int) value.TotalSeconds);
                _SessionExpiration = value;
            }
        }
        public string UserConfig
        {
            get
            {
                return _UserConfig;
            }
            set
            {
                _SetValue(Keyword.UserConfig.ToString(), value);
                _UserConfig = value;
            }
        }
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _SetValue(Keyword.Password.ToString(), value);
                _Password = value;
            }
        }
        /// <summary>
        /// Time based one-time password
        /// </summary>
        public string TOTPCode
        {
            get
            {
                return _TOTPCode;
            }
            set
            {
                _SetValue(Keyword.TOTPCode.ToString(), value);
                _TOTPCode = value;
            }
        }

        public string Language
        {
            get
            {
                return _Language;
            }
            set
            {
                _SetValue(Keyword.Language.ToString(), value);
                _Language = value;
            }
        }
        #endregion public TimeSpan RequestTimeout { get set }
        #endregion pseudo-public members

        #region Overrides

        /// <summary>
        /// Clears the base entries, then resets every cached field. The loop casts the counter to
        /// Keyword, which relies on the enum numbering matching _ValidKeywords.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            for ( int i = 0; i < _ValidKeywords.Length; i++ )
            {
                _Reset((Keyword)i);
            }
        }

        /// <summary>
        /// This answers whether the keyword is supported, not whether it currently has a value. A
        /// known but unset keyword still returns true.
        /// </summary>
        public override bool ContainsKey(string keyword)
        {
            #region Validate arguments
            ThrowHelper.CheckArgumentNull(keyword, nameof(keyword));
            #endregion Validate arguments

            return _Keywords.ContainsKey(keyword);
        }
        #endregion Overrides
    }
}
