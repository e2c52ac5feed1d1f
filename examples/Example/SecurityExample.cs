using System;
using System.Security.Cryptography.X509Certificates;
using Fenriria.Lib.Security.Certificates;

namespace Example
{
    /// <summary>
    /// Checks a certificate file as a Fenriria client certificate.
    /// </summary>
    static class SecurityExample
    {
        public static void Run(string[] args)
        {
            using (var certificate = new X509Certificate2(args[0]))
            {
                // Prints the subject and whether it passes as a Fenriria client certificate; a
                // file that cannot be loaded throws before anything is printed.
                Console.WriteLine($"{certificate.Subject}: {(CertificateVerifier.VerifyFenririaClientCertificate(certificate) ? "valid" : "not valid")} Fenriria client certificate");
            }
        }
    }
}
