using Fenriria.Lib.Security.Certificates;
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using Fenriria.Lib.Security.Utils;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace Fenriria.Lib.Security.Setup
{
    /// <summary>
    /// Provider class for windows firewall configurations.
    /// </summary>
    /// <remarks>
    /// The functions require administrator privileges at runtime!
    /// </remarks>
    public static class Firewall
    {

        #region Private fields

        /// <summary>
        /// Logger key shared by all messages of this class.
        /// </summary>
        private static readonly Type _loggerType = typeof(Firewall);

        private const string CmdConfigureFirewall = "netsh.exe";

        /// <summary>
        /// Templates for netsh; the placeholders are host, port, URL appendix and user account,
        /// filled in with the invariant culture so the port is never formatted with group
        /// separators.
        /// </summary>
        private const string CmdLineAddHttpFirewallRule = "http add urlacl url=http://{0}:{1}/{2} user=\"{3}\"";
        private const string CmdLineDeleteHttpFirewallRule = "http delete urlacl url=http://{0}:{1}/{2}";

        private const string CmdLineAddHttpsFirewallRule = "http add urlacl url=https://{0}:{1}/{2} user=\"{3}\"";
        /// <summary>
        /// Binds the server certificate to the port on all IPv4 addresses; the IPv6 template covers
        /// all IPv6 addresses.
        /// </summary>
        private const string CmdLineAddSslCertIPv4 = "http add sslcert ipport=0.0.0.0:{0} certhash={1} appid={2}";
        private const string CmdLineAddSslCertIPv6 = "http add sslcert ipport=[::]:{0} certhash={1} appid={2}";

        private const string CmdLineDeleteHttpsFirewallRule = "http delete urlacl url=https://{0}:{1}/{2}";
        private const string CmdLineDeleteSslCertIPv4 = "http delete sslcert ipport=0.0.0.0:{0}";
        private const string CmdLineDeleteSslCertIPv6 = "http delete sslcert ipport=[::]:{0}";

        /// <summary>
        /// The rule name is the key that RemoveFirewallInboundRule uses, so both methods must build
        /// it identically.
        /// </summary>
        private const string CmdLineAddInboundRule = "advfirewall firewall add rule name=\"{0}\" program=\"{1}\" LocalPort={2} protocol=\"{3}\" dir=in action=allow enable=yes";
        private const string CmdLineDeleteInboundRule = "advfirewall firewall delete rule name=\"{0}\" protocol=\"{1}\" dir=in ";

        /// <summary>
        /// Transport protocol for firewall configurations.
        /// </summary>
        public enum NetworkTransport
        {
            /// <summary>
            /// Transmission Control Protocol (TCP)
            /// </summary>
            Tcp = 0,

            /// <summary>
            /// User Datagram Protocol (UDP)
            /// </summary>
            Udp = 1
        }
        #endregion

        /// <summary>
        /// Add firewall rule for given executable that allows inbound network connections on given TCP/UDP port.
        /// </summary>
        /// <param name="executablePath">Path to executable that requests inbound connection.</param>
        /// <param name="protocol">Transport protocol for network communication (TCP, UDP).</param>
        /// <param name="port">TCP/UDP network port for inbound connection.</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> and <paramref name="executablePath"/> must be specified.</exception>
        public static void AddFirewallInboundRule(string executablePath, NetworkTransport protocol, int port)
        {
            // Only zero is rejected; negative or out-of-range ports are passed on to netsh.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (executablePath == null)
            {
                throw new ArgumentNullException("executablePath");
            }
            // A quote would end the quoted program argument and let the rest of the path be read
            // as further netsh arguments.
            if (executablePath.IndexOf('"') >= 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "executablePath");
            }
            // Checked before file existence, so a non-admin caller always gets
            // UnauthorizedAccessException.
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_ADDRULE_REQ_ADMIN_RIGHTS);
            }
            if (!File.Exists(executablePath))
            {
                throw new FileNotFoundException(Resources.ERR_ADDRULE_INVALID_FILEPATH, executablePath);
            }

            string networkProtocol = (protocol == NetworkTransport.Tcp) ? "TCP" : "UDP";
            // Built from the file name only, so two executables with the same name in different
            // folders share one rule name.
            string ruleName = string.Format("Fenriria {0} Inbound {1} Port {2}", Path.GetFileName(executablePath), networkProtocol, port);
            // Delete previous configuration(s)
            RemoveFirewallInboundRule(executablePath, protocol, port);
            // Configure firewall
            if (!RunFirewallConfiguration(string.Format(CultureInfo.InvariantCulture, CmdLineAddInboundRule,
                    ruleName, executablePath, port, networkProtocol)))
            {
                // Reported as an access error, although any non-zero netsh exit code leads here.
                throw new UnauthorizedAccessException("Inserting firewall rule " + ruleName + " failed.");
            }
        }

        /// <summary>
        /// Removes firewall rule for given executable that previously allowed inbound network connections on given TCP/UDP port.
        /// </summary>
        /// <param name="executablePath">Path to executable that requests inbound connection.</param>
        /// <param name="protocol">Transport protocol for network communication (TCP, UDP).</param>
        /// <param name="port">TCP/UDP network port for inbound connection.</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> and <paramref name="executablePath"/> must be specified.</exception>
        public static void RemoveFirewallInboundRule(string executablePath, NetworkTransport protocol, int port)
        {
            // Same checks as AddFirewallInboundRule, except that the executable need not exist, so
            // rules of removed files can still be deleted.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (executablePath == null)
            {
                throw new ArgumentNullException("executablePath");
            }
            if (executablePath.IndexOf('"') >= 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "executablePath");
            }
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_REMRULE_REQ_ADMIN_RIGHTS);
            }

            string networkProtocol = (protocol == NetworkTransport.Tcp) ? "TCP" : "UDP";
            // Must match the name built in AddFirewallInboundRule, otherwise the delete finds no
            // rule.
            string ruleName = string.Format("Fenriria {0} Inbound {1} Port {2}", Path.GetFileName(executablePath), networkProtocol, port);
            // Remove firewall rule
            RunFirewallConfiguration(string.Format(CultureInfo.InvariantCulture, CmdLineDeleteInboundRule,
                ruleName, networkProtocol));
        }

        /// <summary>
        /// Add firewall configuration that allows HTTP inbound connections on given TCP port and given URL appendix.
        /// </summary>
        /// <param name="port">TCP network port for HTTP connection.</param>
        /// <param name="urlAppendix">Optional URL appendix (default: none).</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> must be specified.</exception>
        public static void AddHttpConfiguration(ushort port, string urlAppendix = "")
        {
            // Port zero is rejected; the ushort type rules out negative and oversized values.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (urlAppendix == null)
            {
                throw new ArgumentNullException("urlAppendix");
            }
            // Quotes and white space would split or unquote the netsh arguments built from the
            // appendix.
            if (ContainsArgumentDelimiter(urlAppendix))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "urlAppendix");
            }
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_ADDHTTPRULE_REQ_ADMIN_RIGHTS);
            }

            // Delete previous configuration(s)
            RemoveHttpConfiguration(port, urlAppendix);

            // Collect necessary identities for HTTP firewall rules
            string networkServiceSid = AccountName.Translate("S-1-1-0");
            // Both the short host name and the fully qualified name get their own URL reservation,
            // since requests may address either.
            string hostName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname);
            string dnsQualifiedName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified);

            // Create HTTP command lines for necessary firewall configuration
            string httpCmdLine127 = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpFirewallRule, "127.0.0.1", port, urlAppendix, networkServiceSid);
            // Reservations are made for loopback, localhost, the host names and the "+" wildcard;
            // the strong wildcard matches every host name.
            string httpCmdLineLocal = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpFirewallRule, "localhost", port, urlAppendix, networkServiceSid);
            string httpCmdLineHost = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpFirewallRule, hostName, port, urlAppendix, networkServiceSid);
            string httpCmdLineFqdn = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpFirewallRule, dnsQualifiedName, port, urlAppendix, networkServiceSid);
            string httpCmdLineWc = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpFirewallRule, "+", port, urlAppendix, networkServiceSid);

            // On a machine without a DNS suffix both names are equal, and reserving the same URL
            // twice would make netsh fail.
            if (string.Compare(httpCmdLineHost, httpCmdLineFqdn, ignoreCase: true, culture: CultureInfo.InvariantCulture) == 0)
            {
                httpCmdLineFqdn = string.Empty;
            }

            // Configure firewall
            if (!RunFirewallConfiguration(httpCmdLine127) ||
                !RunFirewallConfiguration(httpCmdLineLocal) ||
                !RunFirewallConfiguration(httpCmdLineHost) ||
                (!string.IsNullOrEmpty(httpCmdLineFqdn) && !RunFirewallConfiguration(httpCmdLineFqdn)) ||
                !RunFirewallConfiguration(httpCmdLineWc))
            {
                // The first failing reservation stops the rest; reservations already added stay in
                // place.
                throw new UnauthorizedAccessException(Resources.ERR_CONFIGURE_FIREWALL_FAILED);
            }
        }

        /// <summary>
        /// Removes previously added firewall configuration for HTTP inbound connections on given TCP port and given URL appendix.
        /// </summary>
        /// <param name="port">TCP network port for HTTP communication.</param>
        /// <param name="urlAppendix">Optional URL appendix (default: none).</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> must be specified.</exception>
        public static void RemoveHttpConfiguration(ushort port, string urlAppendix = "")
        {
            // Removal ignores every netsh result, so missing reservations are not an error and the
            // call can also clean up partial setups.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (urlAppendix == null)
            {
                throw new ArgumentNullException("urlAppendix");
            }
            if (ContainsArgumentDelimiter(urlAppendix))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "urlAppendix");
            }
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_REMHTTPRULE_REQ_ADMIN_RIGHTS);
            }

            // Collect necessary information for HTTP firewall rules
            string hostName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname);
            // Computer names are read again here, so a renamed machine only has its current names
            // removed.
            string dnsQualifiedName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified);

            // Create HTTP command line for necessary firewall configuration
            string httpCmdLine127 = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpFirewallRule, "127.0.0.1", port, urlAppendix);
            string httpCmdLineLocal = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpFirewallRule, "localhost", port, urlAppendix);
            string httpCmdLineHost = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpFirewallRule, hostName, port, urlAppendix);
            string httpCmdLineFqdn = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpFirewallRule, dnsQualifiedName, port, urlAppendix);
            string httpCmdLineWc = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpFirewallRule, "+", port, urlAppendix);

            // Configure firewall
            RunFirewallConfiguration(httpCmdLine127);
            RunFirewallConfiguration(httpCmdLineLocal);
            RunFirewallConfiguration(httpCmdLineHost);
            // Skips the duplicate delete when the host name and the fully qualified name are the
            // same.
            if (string.Compare(httpCmdLineHost, httpCmdLineFqdn, ignoreCase: true, culture: CultureInfo.InvariantCulture) != 0)
            {
                RunFirewallConfiguration(httpCmdLineFqdn);
            }
            RunFirewallConfiguration(httpCmdLineWc);
        }

        /// <summary>
        /// Add firewall configuration that allows HTTPS inbound connections on given TCP port and given URL appendix.
        /// </summary>
        /// <param name="port">TCP network port for HTTPS connection.</param>
        /// <param name="urlAppendix">Optional URL appendix (default: none).</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> must be specified.</exception>
        /// <exception cref="InvalidOperationException">Error occurs if calling assembly has no id attribute and no valid server certificate is available.</exception>
        public static void AddHttpsConfiguration(ushort port, string urlAppendix = "")
        {
            // Same argument and admin checks as the HTTP variant.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (urlAppendix == null)
            {
                throw new ArgumentNullException("urlAppendix");
            }
            if (ContainsArgumentDelimiter(urlAppendix))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "urlAppendix");
            }
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_ADDHTTPSRULE_REQ_ADMIN_RIGHTS);
            }

            // Validate certificate and collect setup information
            var serverCertificate = CertificateLocator.LocateServerCertificate();
            // Fails before any existing configuration is removed, so a missing certificate leaves
            // the previous setup untouched.
            if (serverCertificate == null)
            {
                throw new InvalidOperationException(Resources.ERR_NO_VALID_SERVER_CERT);
            }

            // The calling assembly's GUID becomes the appid of the certificate binding;
            // GetCallingAssembly refers to the caller of this public method.
            var assemblyId = (GuidAttribute)Assembly.GetCallingAssembly().GetCustomAttributes(typeof(GuidAttribute), true).FirstOrDefault();
            if (assemblyId == null)
            {
                // Also checked before removal, for the same reason as the certificate.
                throw new InvalidOperationException(Resources.ERR_ASSEMBLY_ID_MISSING);
            }

            // Delete previous configuration(s)
            RemoveHttpsConfiguration(port, urlAppendix);

            // Collect necessary identities for HTTPS firewall rules
            string networkServiceSid = AccountName.Translate("S-1-1-0");
            // Names are read after the removal, which reads them itself.
            string hostName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname);
            string dnsQualifiedName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified);

            // Create HTTPS command lines for necessary firewall configuration
            string httpsCmdLine127 = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpsFirewallRule, "127.0.0.1", port, urlAppendix, networkServiceSid);
            string httpsCmdLineLocal = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpsFirewallRule, "localhost", port, urlAppendix, networkServiceSid);
            string httpsCmdLineHost = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpsFirewallRule, hostName, port, urlAppendix, networkServiceSid);
            string httpsCmdLineFqdn = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpsFirewallRule, dnsQualifiedName, port, urlAppendix, networkServiceSid);
            string httpsCmdLineWc = string.Format(CultureInfo.InvariantCulture, CmdLineAddHttpsFirewallRule, "+", port, urlAppendix, networkServiceSid);
            // Avoids reserving the same URL twice when the two names are equal.
            if (string.Compare(httpsCmdLineHost, httpsCmdLineFqdn, ignoreCase: true, culture: CultureInfo.InvariantCulture) == 0)
            {
                httpsCmdLineFqdn = string.Empty;
            }

            // Create SSL command lines for necessary firewall configuration
            string sslCmdLineIPv4 = string.Format(CultureInfo.InvariantCulture, CmdLineAddSslCertIPv4, port, serverCertificate.Thumbprint, "{" + assemblyId.Value + "}");
            string sslCmdLineIPv6 = string.Format(CultureInfo.InvariantCulture, CmdLineAddSslCertIPv6, port, serverCertificate.Thumbprint, "{" + assemblyId.Value + "}");

            // Configure firewall
            if (!RunFirewallConfiguration(httpsCmdLine127) ||
                !RunFirewallConfiguration(httpsCmdLineLocal) ||
                !RunFirewallConfiguration(httpsCmdLineHost) ||
                (!string.IsNullOrEmpty(httpsCmdLineFqdn) && !RunFirewallConfiguration(httpsCmdLineFqdn)) ||
                !RunFirewallConfiguration(httpsCmdLineWc))
            {
                throw new UnauthorizedAccessException(Resources.ERR_CONFIGURE_FIREWALL_FAILED);
            }

            // Configure server credentials.
            if (!RunFirewallConfiguration(sslCmdLineIPv4) ||
                !RunFirewallConfiguration(sslCmdLineIPv6))
            {
                throw new UnauthorizedAccessException(Resources.ERR_CONFIGURE_CERTS_FAILED);
            }
        }

        /// <summary>
        /// Removes previous firewall configuration added by AddHttpsConfiguration().
        /// </summary>
        /// <param name="port">TCP network port for HTTPS communication.</param>
        /// <param name="urlAppendix">Optional URL appendix (default: none).</param>
        /// <exception cref="UnauthorizedAccessException">Administrator rights are required for firewall configurations!</exception>
        /// <exception cref="ArgumentException"><paramref name="port"/> must be specified.</exception>
        public static void RemoveHttpsConfiguration(ushort port, string urlAppendix = "")
        {
            // Same checks as AddHttpsConfiguration, without requiring a certificate or assembly
            // id.
            if (port == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "port");
            }
            if (urlAppendix == null)
            {
                throw new ArgumentNullException("urlAppendix");
            }
            if (ContainsArgumentDelimiter(urlAppendix))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, "urlAppendix");
            }
            if (!IsRunningAsAdmin())
            {
                throw new UnauthorizedAccessException(Resources.ERR_REMHTTPSRULE_REQ_ADMIN_RIGHTS);
            }

            // Collect necessary information for HTTPS firewall rules
            string hostName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname);
            // Removal ignores every netsh result, so it works on a partial or absent setup.
            string dnsQualifiedName = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified);

            // Create HTTPS command line for necessary firewall configuration
            string httpsCmdLine127 = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpsFirewallRule, "127.0.0.1", port, urlAppendix);
            string httpsCmdLineLocal = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpsFirewallRule, "localhost", port, urlAppendix);
            string httpsCmdLineHost = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpsFirewallRule, hostName, port, urlAppendix);
            string httpsCmdLineFqdn = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpsFirewallRule, dnsQualifiedName, port, urlAppendix);
            string httpsCmdLineWc = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteHttpsFirewallRule, "+", port, urlAppendix);

            // Configure firewall
            RunFirewallConfiguration(httpsCmdLine127);
            RunFirewallConfiguration(httpsCmdLineLocal);
            RunFirewallConfiguration(httpsCmdLineHost);
            // Skips the duplicate delete when both names are the same.
            if (string.Compare(httpsCmdLineHost, httpsCmdLineFqdn, ignoreCase: true, culture: CultureInfo.InvariantCulture) != 0)
            {
                RunFirewallConfiguration(httpsCmdLineFqdn);
            }
            RunFirewallConfiguration(httpsCmdLineWc);

            // Create SSL command line for necessary firewall configuration
            string sslCmdLineIPv4 = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteSslCertIPv4, port);
            // Bindings are removed by address and port only, whatever certificate they use.
            string sslCmdLineIPv6 = string.Format(CultureInfo.InvariantCulture, CmdLineDeleteSslCertIPv6, port);

            // Configure server credentials.
            // Remark: Delete any existing SSL/TLS bindings ...
            RunFirewallConfiguration(sslCmdLineIPv4);
            RunFirewallConfiguration(sslCmdLineIPv6);
        }

        /// <summary>
        /// Simple test to check administrator rights, because privileges can be requested at Windows
        /// Vista client PC.
        /// </summary>
        /// <returns><c>true</c> if code is called with admin privileges, <c>false</c> otherwise.</returns>
        private static bool IsRunningAsAdmin()
        {
            // Admin rights are inferred from write access to the system directory rather than from
            // group membership.
            try
            {
                // Simple check using write permission on "system32" directory
                string systemRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "test.txt");
                // Creates or overwrites "test.txt" there and deletes it right away.
                new StreamWriter(systemRoot).Close();
                File.Delete(systemRoot);

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Each of these failures is read as missing admin rights; any other exception
                // propagates.
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether a value contains characters that would split or quote command line arguments.
        /// </summary>
        /// <param name="value">Value that is inserted into a command line.</param>
        /// <returns><c>true</c> if the value contains quotes or white space, <c>false</c> otherwise.</returns>
        private static bool ContainsArgumentDelimiter(string value)
        {
            // Rejects quotes and any white space, including tabs and line breaks.
            return value.IndexOf('"') >= 0 || value.Any(char.IsWhiteSpace);
        }

        /// <summary>
        /// Runs the Windows firewall management utility with the given command line parameters.
        /// </summary>
        /// <param name="commandLine">Command line parameters for firewall utility.</param>
        /// <returns><c>true</c> on success, <c>false</c> on error.</returns>
        private static bool RunFirewallConfiguration(string commandLine)
        {
            Process process = null;
            // Resolves netsh from the system directory instead of the search path.
            string executablePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), CmdConfigureFirewall);
            try
            {
                _loggerType.Info("Configure firewall with '{0} {1}' ...", executablePath, commandLine);
                process = new Process();
                process.StartInfo.FileName = executablePath;
                process.StartInfo.Arguments = commandLine;   
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.RedirectStandardOutput = false;
                // Shell execution is off so no window or dialog can block an unattended setup.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.ErrorDialog = false;

                process.Start();
                // Waits without a timeout; a hanging netsh blocks the caller.
                process.WaitForExit();

                // Only exit code zero counts as success.
                return process.ExitCode == 0;
            }
            catch(Exception ex)
            {
                // Start failures are logged and turned into false rather than thrown.
                _loggerType.Error(ex, "Configure firewall with '{0} {1}' failed.", executablePath, commandLine);
            }
            finally
            {
                // Close releases the process handle; it does not end the child process.
                process?.Close();
            }

            return false;
        }
    }
}
