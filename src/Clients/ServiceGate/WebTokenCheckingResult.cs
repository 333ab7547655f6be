namespace Velmetia.Clients.ServiceGate
{
    /// <summary>
    /// Výsledek kontroly web token
    /// </summary>
    public class WebTokenCheckingResult
    {
        /// <summary>
        /// True for valid token.
        /// </summary>
        public bool? IsValid { get; internal set; }
        /// <summary>
        /// Providing error message for unvalid token.
        /// </summary>
        public string Message { get; internal set; }
    }
}
