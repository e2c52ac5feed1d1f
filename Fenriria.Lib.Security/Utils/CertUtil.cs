/*
 * Clears cached certificate revocation lists by running the system certutil tool once for the
 * calling user and once for each of three -sid identities. ClearCrlCache chains four runs of
 * RunCertUtil, which starts the process, waits for it and maps its exit code to a boolean.
 */
using Fenriria.Lib.Security.Logging;
using System;
using System.Diagnostics;
using System.IO;

namespace Fenriria.Lib.Security.Utils
{
    /// <summary>
    /// Implements wrapper for "certutil" command.
    /// </summary>
    internal static class CertUtil
    {
        #region Private fields

        private static readonly Type _loggerType = typeof(CertUtil);

        private const string CmdCertUtil = "certutil.exe";

        private const string CmdArgsClearUserCrlCache = "-URLCache CRL delete";
        private const string CmdArgsClearLocalSystemCrlCache = "-sid 22 -URLCache CRL delete";
        private const string CmdArgsClearLocalServiceCrlCache = "-sid 23 -URLCache CRL delete";
        private const string CmdArgsClearNetworkServiceCrlCache = "-sid 24 -URLCache CRL delete";

        #endregion

        #region Public methods

        /// <summary>
        /// Clears the certificate revocation lists cache for all default identities.
        /// </summary>
        /// <returns><c>true</c> on success, <c>false</c> on error.</returns>
        public static bool ClearCrlCache()
        {
            // The && chain stops at the first failing run, so if the user cache cannot be cleared
            // the three -sid runs never start; the result is true only when all four exit with
            // code zero.
            return RunCertUtil(CmdArgsClearUserCrlCache) &&
                   RunCertUtil(CmdArgsClearLocalSystemCrlCache) &&
                   RunCertUtil(CmdArgsClearLocalServiceCrlCache) &&
                   RunCertUtil(CmdArgsClearNetworkServiceCrlCache);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs the Windows certificate management utility with the given command line parameters.
        /// </summary>
        /// <param name="commandArguments">Command line parameters for utility.</param>
        /// <returns><c>true</c> on success, <c>false</c> on error.</returns>
        private static bool RunCertUtil(string commandArguments)
        {
            Process process = null;
            // The tool is taken from the system folder by full path instead of being searched for
            // on PATH.
            string executablePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), CmdCertUtil);
            try
            {
                _loggerType.Info("Running certificate management utility via '{0} {1}' ...", executablePath, commandArguments);
                process = new Process();
                process.StartInfo.FileName = executablePath;
                process.StartInfo.Arguments = commandArguments;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.RedirectStandardOutput = false;
                // Shell execution must be off for CreateNoWindow to take effect; output is not
                // redirected, so none of the tool's output is read here.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.ErrorDialog = false;

                process.Start();
                // Waits without a timeout, so a hanging certutil blocks the caller.
                process.WaitForExit();

                return process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                // Start failures such as a missing executable are logged and turned into false
                // rather than rethrown.
                _loggerType.Error(ex, "Running certificate management utility via '{0} {1}' failed.", executablePath, commandArguments);
            }
            finally
            {
                process?.Close();
            }

            return false;
        }

        #endregion
    }
}
