using System;

namespace Fenriria.Lib.Log {
    /// <summary>
    /// <para>Task logging context</para>
    /// <para>Assigned to every message within the location indicated by putTask and clearTask methods in ILog interface</para>
    /// </summary>
    public interface ITaskId {
        /// <summary>
        /// Redeclared so that every task id must supply its own text form.
        /// </summary>
        String ToString();
    }
}
