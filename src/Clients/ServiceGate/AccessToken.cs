/*
 * Holds a token type and token string as an immutable pair with value semantics. Two instances are
 * equal when both the type and the exact, case-sensitive string match, and the hash code is built
 * from the same two fields so equal tokens hash alike.
 */
using Velmetia.Common.Core;
using Velmetia.WS.ServiceGate;
using System;
using System.Collections.Generic;

namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Representuje tokeny použité spolu s WebApi.
    /// </summary>
    public sealed class AccessToken : ICloneable
    {
        #region Members.

        private readonly AccessTokenType _tokenType;

        private readonly string _token;

        #endregion
        #region Constructor and properties.
        public AccessToken(AccessTokenType tokenType, string token)
        {
            this._tokenType = tokenType;
            this._token = token;
        }

        public AccessTokenType TokenType => this._tokenType;

        public string Token => this._token;
        #endregion

        public override string ToString()
        {
            return this._tokenType.ToString() + " " + this._token;
        }

        #region ICloneable
        /// <summary>
        /// A shallow copy is enough because both fields are readonly and a string cannot be
        /// changed.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion

        #region Operátor ==
        public override bool Equals(object obj)
        {
            if (!(obj is AccessToken token))
                return false;


            // String == compares ordinally, so tokens differing only in letter case are not equal.
            return _tokenType == token._tokenType &&
                _token == token._token;
        }

        public override int GetHashCode()
        {
            int hash = 17;

            hash = hash * 31 + this._tokenType.GetHashCode();
            // The default comparer gives a hash for a null token instead of throwing.
            hash = hash * 31 + EqualityComparer<string>.Default.GetHashCode(_token);

            return hash;
        }

        public static bool operator ==(AccessToken token1, AccessToken token2)
        {
            // Only the left operand needs a null check; a null right operand fails the type test
            // in Equals and yields false.
            if (token1 is null)
            {
                if (token2 is null)
                    return true;
                return false;
            }

            return token1.Equals(token2);
        }

        public static bool operator !=(AccessToken token1, AccessToken token2)
        {
            return !(token1 == token2);
        }
        #endregion
    }
}
