namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Enhanced key usage OIDs that certificates are checked against.
    /// </summary>
    internal static class Constants
    {
        /// <summary>TLS web server authentication.</summary>
        public const string ServerAuthenticationOid = "1.3.6.1.5.5.7.3.1";

        /// <summary>TLS web client authentication.</summary>
        public const string ClientAuthenticationOid = "1.3.6.1.5.5.7.3.2";
    }
}
