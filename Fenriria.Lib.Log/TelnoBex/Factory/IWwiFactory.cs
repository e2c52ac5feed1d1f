using Fenriria.Lib.Log;
using System;

namespace TelnoBex.Factory {
    /// <summary>
    /// Exposes only the wwi builder of the log manager, so callers can build wwi loggers without
    /// depending on the full log manager.
    /// </summary>
    public interface IWwiFactory {
        /// <summary>
        /// Builds a wwi.
        /// </summary>
        /// <param name="description">Description of the wwi</param>
        /// <param name="remoteAddress">The TCP/IP address of the PLC/NC</param>
        /// <param name="port">The port through which the PLC/NC may access wwi logger</param>
        /// <returns>A logger object</returns>
        IWwi GetWwi(String description, String remoteAddress, ushort port);
    }
}
