using System;
using Velmetia.WS.ServiceGate;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Implementace <see cref="ILogOnInfo"/>,
    /// </summary>
    /// <example>
    ///   var logOnInfo = new LogOnInfo()
    ///   {
    ///     DbProfile = "DB002",
    ///     Language = "CZ",
    ///     LoginName = "user",
    ///     Password = "********",
    ///     TOTPCode = "000000",
    ///   };
    /// </example>
    public class LogOnInfo : ILogOnInfo
    {
        private string _DbProfile;
        private string _LoginName;
        private string _Password;
        private string _TOTPCode;
        private string _Language;
        private AccessToken _AuthorizationToken;

        /// <summary>
        /// Used by the three-argument constructor and as the token constructor's default.
        /// </summary>
        private const string _defaultLanguage = "CZ";

        /// <summary>
        /// Konstruktor bez parametrů
        /// </summary>
        public LogOnInfo() { }

        /// <summary>
        /// Konstruktor se základními daty
        /// </summary>
        /// <param name="dbProfile"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        public LogOnInfo(string dbProfile, string login, string password)
            : this(dbProfile, login, password, LogOnInfo._defaultLanguage)
        {
        }

        /// <summary>
        /// Konstruktor se základními daty a s jazykem
        /// </summary>
        /// <param name="dbProfile"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <param name="language"></param>
        public LogOnInfo(string dbProfile, string login, string password, string language)
        {
            // Only null is rejected, so empty strings are accepted here.
            if ( dbProfile == null )
                throw new ArgumentNullException("dbProfile");
            if ( login == null )
                throw new ArgumentNullException("login");
            if ( password == null )
                throw new ArgumentNullException("password");
            if ( language == null )
                throw new ArgumentNullException("language");

            DbProfile = dbProfile;
            LoginName = login;
            Password = password;
            Language = language;
        }

        /// <summary>
        /// Konstruktor se základními daty a s jazykem
        /// </summary>
        /// <param name="dbProfile"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <param name="tOTPCode">Documentation: TOTP</param>
        /// <param name="language"></param>
        public LogOnInfo(string dbProfile, string login, string password, string tOTPCode, string language)
        {
            // tOTPCode is not checked and may be null.
            if ( dbProfile == null )
                throw new ArgumentNullException("dbProfile");
            if ( login == null )
                throw new ArgumentNullException("login");
            if ( password == null )
                throw new ArgumentNullException("password");
            if ( language == null )
                throw new ArgumentNullException("language");

            DbProfile = dbProfile;
            LoginName = login;
            Password = password;
            Language = language;
            TOTPCode = tOTPCode;
        }

        /// <summary>
        /// Konstruktor s přístupovým tokenem <see cref="AccessToken"/> a jazykem <paramref name="language"/>.
        /// To je tu kvůli API serveru, který pracuje s informacemi uloženými v <paramref name="authorizationToken"/>.
        /// </summary>
        public LogOnInfo(string dbProfile, AccessToken authorizationToken, string language = _defaultLanguage)
        {
            // Unlike the other constructors, this one rejects empty and whitespace-only strings,
            // and still reports them as ArgumentNullException.
            if ( String.IsNullOrWhiteSpace(dbProfile) )
                throw new ArgumentNullException("dbProfile");
            if ( authorizationToken == null )
                throw new ArgumentNullException("authorizationToken");
            if ( String.IsNullOrWhiteSpace(language) )
                throw new ArgumentNullException("language");

            DbProfile = dbProfile;
            // Login and password are set to empty, not null, when a token is used.
            LoginName = String.Empty;
            Password = String.Empty;
            AuthorizationToken = authorizationToken;
            Language = language;
        }

        /// <summary>
        /// Databázový profil
        /// </summary>
        public string DbProfile
        {
            get { return _DbProfile; }
            set { _DbProfile = value; }
        }

        /// <summary>
        /// Uživatelské jméno
        /// </summary>
        public string LoginName
        {
            get { return _LoginName; }
            set { _LoginName = value; }
        }

        /// <summary>
        /// Heslo
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Time based one-time password, 
        /// Documentation: TOTP
        /// </summary>
        public string TOTPCode
        {
            get { return _TOTPCode; }
            set { _TOTPCode = value; }
        }

        /// <summary>
        /// Jazyk
        /// </summary>
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        /// <summary>
        /// An access token for handling the communication between two cooperating applications (client and API).
        /// </summary>
        public AccessToken AuthorizationToken { get => _AuthorizationToken; set => _AuthorizationToken = value; }

        /// <summary>
        /// Porovná, zda obsahuje výhradně stejné hodnoty, než <paramref name="li"/>, 
        /// </summary>
        public bool EqualsInValues(ILogOnInfo li)
        {
            // li must not be null. TOTPCode is not compared, so values that differ only in the
            // one-time code count as equal.
            if ( this.DbProfile != li.DbProfile )
                return false;
            if ( this.LoginName != li.LoginName )
                return false;
            if ( this.Password != li.Password )
                return false;
            if ( this.Language != li.Language )
                return false;
            if ( this.AuthorizationToken != li.AuthorizationToken )
                return false;
            return true;
        }

        /// <summary>
        /// Klon
        /// </summary>
        /// <returns></returns>
        public LogOnInfo Clone()
        {
            // The copy is shallow, so the clone shares the same AuthorizationToken instance.
            return (LogOnInfo)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns the same copy as the public Clone.
        /// </summary>
        ILogOnInfo ILogOnInfo.Clone()
        {
            return this.Clone();
        }
    }
}
