using Fenriria.Lib.Security.Logging;
using System;
using System.IO;

namespace Fenriria.Lib.Security.Utils
{
    /// <summary>
    /// Represents a temporary directory and deletes this resource on dispose of object.
    /// </summary>
    internal class TempDirectory : IDisposable
    {

        #region IDisposable Support

        /// <summary>
        /// Guards against deleting twice when Dispose is called more than once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Frees resources by deleting temporary directory.
        /// </summary>
        /// <param name="disposing"><c>true</c> for managed resources, <c>false</c> for unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Deletion only runs on explicit disposal; there is no finalizer, so an undisposed
                // instance leaves the directory behind.
                if (disposing)
                {
                    try
                    {
                        if (Directory.Exists(FullPath))
                        {
                            // Removes the directory with all its content.
                            Directory.Delete(FullPath, recursive: true);
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // Access and IO failures are logged and swallowed so Dispose never throws;
                        // the instance is still marked disposed and will not retry.
                        this.Error(ex, string.Format("No access to temporary directory '{0}'!", FullPath));
                    }
                    catch (IOException ex)
                    {
                        this.Error(ex, string.Format("Deleting temporary directory '{0}' failed!", FullPath));
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Frees all resources by deleting temporary directory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// The full path of the temporary directory.
        /// </summary>
        public string FullPath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TempDirectory"/> class and creates the
        /// temporary directory immediately.
        /// </summary>
        public TempDirectory()
        {
            // A fresh GUID as folder name keeps concurrent instances from sharing or colliding in
            // the temp folder.
            FullPath = Path.GetFullPath(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            // The directory exists as soon as the constructor returns.
            Directory.CreateDirectory(FullPath);
        }
    }
}
