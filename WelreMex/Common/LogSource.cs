/*
 * Base for anything that yields raw log lines: ReadHeader gives the first lines, and Load pushes
 * lines to Sink.
 */
using System;

namespace WelreMex.Common
{
    internal abstract class LogSource : IDisposable
    {
        public ILogLineSink Sink { get; set; }

        protected LogSource()
        {
        }

        public abstract bool Large { get; }
        public abstract string Name { get; }
        public abstract bool Observe { get; set; }

        public abstract void Close();

        /// <summary>
        /// Closes first, then drops the sink so no further lines reach it.
        /// </summary>
        public virtual void Dispose()
        {
            Close();
            Sink = null;
        }

        public abstract void Load();

        public abstract string[] ReadHeader();
    }
}
