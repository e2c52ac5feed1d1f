using Fenriria.Lib.Log.Events;
using System;

namespace Fenriria.Lib.Log {
    /// <summary>
    /// Public interface to control and provide Logging core.
    /// </summary>
    public interface ILogManagerCore : ICloneable {
        /// <summary>
        /// Product of log manager.
        /// </summary>
        String Product { get; }
        /// <summary>
        /// Component to which the log manager belongs.
        /// </summary>
        String Component { get; }
        /// <summary>
        /// An centralized access to occurring errors of appenders.
        /// </summary>
        event OnNewError OnError;
        /// <summary>
        /// Builds an audit logger. That is a class which has type <paramref name="name"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="name">Name of the logger. It should have format of com.company.PRODUCT.COMPONENT.TASK</param>
        /// <returns>A logger object</returns>
        ILog GetAuditLogger(String name);
        /// <summary>
        /// Builds an audit logger. That is a class of type <paramref name="type"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="type">Type of the object for which a logger should be build</param>
        /// <returns>A logger object</returns>
        ILog GetAuditLogger(Type type);
        /// <summary>
        /// Builds an developer logger. That is a class which has type <paramref name="name"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="name">Name of the logger. It should have format of com.company.PRODUCT.COMPONENT.TASK</param>
        /// <returns>A logger object</returns>
        ILog GetDeveloperLogger(String name);
        /// <summary>
        /// Builds an developer logger. That is a class of type <paramref name="type"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="type">Type of the object for which a logger should be build</param>
        /// <returns>A logger object</returns>
        ILog GetDeveloperLogger(Type type);
        /// <summary>
        /// Builds a logger. That is a class which has type <paramref name="name"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="name">Name of the logger. It should have format of com.company.PRODUCT.COMPONENT.TASK</param>
        /// <returns>A logger object</returns>
        ILog GetLogger(String name);
        /// <summary>
        /// Builds a logger. That is a class of type <paramref name="type"/>, and the product and
        /// component are empty
        /// </summary>
        /// <param name="type">Type of the object for which a logger should be build</param>
        /// <returns>A logger object</returns>
        ILog GetLogger(Type type);
        /// <summary>
        /// Builds a PLC logger. That is a class which has type <paramref name="name"/>, and the product and
        /// component are empty. It is guaranteed, that time and date stamp of PLC will be
        /// used instead of system date and time stamp.
        /// </summary>
        /// <param name="name">Name of the logger. It should have format of com.company.PRODUCT.COMPONENT.TASK</param>
        /// <returns>A logger object</returns>
        ILog GetPLCLogger(String name);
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
