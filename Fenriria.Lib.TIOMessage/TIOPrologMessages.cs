using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologParamsResponse")]
    public class TIOPrologParamsResponse : TIOPrologMachineCommon
    {
        /// <summary> Minimale Packungshöhe. </summary>
        [XmlAttribute("MinPackHeight")]
        public int MinPackHeight { get; set; }

        /// <summary> Minimale Packungsbreite. </summary>
        [XmlAttribute("MinPackWidth")]
        public int MinPackWidth { get; set; }

        /// <summary> Minimale Packungstiefe. </summary>
        [XmlAttribute("MinPackDepth")]
        public int MinPackDepth { get; set; }

        /// <summary> Maximale Packungshöhe. </summary>
        [XmlAttribute("MaxPackHeight")]
        public int MaxPackHeight { get; set; }

        /// <summary> Maximale Packungsbreite. </summary>
        [XmlAttribute("MaxPackWidth")]
        public int MaxPackWidth { get; set; }

        /// <summary> Maximale Packungstiefe. </summary>
        [XmlAttribute("MaxPackDepth")]
        public int MaxPackDepth { get; set; }

        /// <summary> Kühlpackungen zugelassen? </summary>
        [XmlIgnore]
        public bool RefrigeratedPacksPermitted { get; set; }

        /// <summary> Kühlpackungen zugelassen? (Xml) </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("RefrigeratedPacksPermitted")]
        public string RefrigeratedPacksPermittedXml
        {
            // The attribute text comes from BooleanConverter in AsString mode rather than
            // XmlSerializer's own "true"/"false", so that converter decides how this flag appears
            // on the wire.
            get { return BooleanConverter.ToString(RefrigeratedPacksPermitted, BooleanConverter.Mode.AsString); }
            // When the attribute is absent, XmlSerializer never calls this setter and the flag
            // keeps its default of false.
            set { RefrigeratedPacksPermitted = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }
        
        /// <summary>
        /// Only the string twin below reaches the XML; code should read and write this bool.
        /// </summary>
        [XmlIgnore]
        public bool RoundPacksPermitted { get; set; }

        /// <summary>
        /// Hidden from IntelliSense; it exists only so XmlSerializer can round-trip
        /// RoundPacksPermitted through BooleanConverter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("RoundPacksPermitted")]
        public string RoundPacksPermittedXml
        {
            get { return BooleanConverter.ToString(RoundPacksPermitted, BooleanConverter.Mode.AsString); }
            set { RoundPacksPermitted = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary> Version from Prolog-Server. </summary>
        [XmlAttribute("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Autologout (everytime in Minutes)
        /// </summary>
        [XmlAttribute("SecurityAutoLogoutTimeout")]
        public int SecurityAutoLogoutTimeout { get; set; }

        /// <summary> 
        /// SecurityMode
        /// </summary>
        [XmlAttribute("SecurityMode")]
        public int SecurityMode { get; set; }

        /// <summary> Tenants. </summary>
        [XmlElement("Tenant")]
        public TIOPrologTenantDataList<TIOPrologTenantData> Tenants
        {
            // XmlElement on a list writes each item as a repeated Tenant element directly under
            // the root, with no wrapping element.
            get { return m_Tenants; }
            // Nothing here replaces a null value, so assigning null leaves the message with no
            // Tenant elements.
            set { m_Tenants = value; }
        }

        /// <summary> StockLocations. </summary>
        [XmlElement("StockLocation")]
        public TIOPrologStockLocationDataList<TIOPrologStockLocationData> StockLocations
        {
            // Same unwrapped layout as Tenants: repeated StockLocation elements directly under the
            // root.
            get { return m_StockLocations; }
            set { m_StockLocations = value; }
        }

        /// <summary>
        /// The backing field is public, and XmlSerializer writes public fields, so XmlIgnore keeps
        /// the list from appearing a second time next to the property.
        /// </summary>
        [XmlIgnore]
        public TIOPrologTenantDataList<TIOPrologTenantData> m_Tenants = new TIOPrologTenantDataList<TIOPrologTenantData>();
        /// <summary>
        /// Starts as an empty list so that StockLocations on a new instance is never null.
        /// </summary>
        [XmlIgnore]
        public TIOPrologStockLocationDataList<TIOPrologStockLocationData> m_StockLocations = new TIOPrologStockLocationDataList<TIOPrologStockLocationData>();
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologParamsGUIQuery")]
    public class TIOPrologParamsGUIQuery : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologParamsGUIResponse")]
    public class TIOPrologParamsGUIResponse : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologParamsGUINotify")]
    public class TIOPrologParamsGUINotify : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologControlPackInputMessage")]
    public class TIOPrologControlPackInputMessage : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologInterpreterQuery")]
    public class TIOPrologInterpreterQuery : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologInterpreterResponse")]
    public class TIOPrologInterpreterResponse : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    public class TIOPrologUserLoginCommon : TIOPrologMachineCommon
    {
        /// <summary> User name. </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologUserLoginQuery")]
    public class TIOPrologUserLoginQuery : TIOPrologUserLoginCommon
    {
        /// <summary> Password. </summary>
        [XmlAttribute("Password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologUserLoginNotify")]
    public class TIOPrologUserLoginNotify : TIOPrologUserLoginCommon
    {
        /// <summary> LogIn failed reasons. </summary>
        public enum PrologLoginError
        {
            /// <summary> No error. </summary>
            None = 0,
            /// <summary> wrong user password </summary>
            WrongUserPassword = 1,
            /// <summary> external ldap user authentification server not reachable </summary>
            AuthenticationServerNotReachable = 2,
            /// <summary> user password is expired </summary>
            PasswordExpired = 3,
            /// <summary> unknown reason </summary>
            Unknown = 4,
        }

        /// <summary> UserId. </summary>
        [XmlAttribute("UserId")]
        public Guid UserId { get; set; }

        /// <summary> LoggedIn. </summary>
        [XmlAttribute("LoggedIn")]
        public bool LoggedIn { get; set; }

        /// <summary> Rights of logged in User. </summary>
        [XmlElement("Rights")]
        public string Rights { get; set; }

        /// <summary> Indicates, if the password is going to expire. </summary>
        [XmlElement("IsPasswordGoingToExpire")]
        public bool IsPasswordGoingToExpire { get; set; }

        /// <summary> If IsPasswordGoingToExpire contains the number of days, the password is going to expire. </summary>
        [XmlElement("DaysForPasswordToExpire")]
        public int DaysForPasswordToExpire { get; set; }

        /// <summary> Reason for LogIn failed. </summary>
        [XmlElement("LoginError")]
        public PrologLoginError LoginError { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologStatusStockDeliveryCommon")]
    public class TIOPrologStatusStockDeliveryCommon : TIOPrologMachineCommon
    {
        /// <summary>
        /// Shared by the status response, the stock delivery command and the stock delivery
        /// response, so all three carry StockDeliveryActive and StockDeliveryNumber.
        /// </summary>
        [XmlIgnore]
        public bool StockDeliveryActive { get; set; }

        /// <summary>
        /// Hidden string twin; BooleanConverter decides the attribute text, and an absent attribute
        /// leaves StockDeliveryActive false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("StockDeliveryActive")]
        public string StockDeliveryActiveXml
        {
            get { return BooleanConverter.ToString(StockDeliveryActive, BooleanConverter.Mode.AsString); }
            set { StockDeliveryActive = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// Kept as a string, so the value passes through unparsed; an absent attribute leaves it
        /// null.
        /// </summary>
        [XmlAttribute("StockDeliveryNumber")]
        public string StockDeliveryNumber { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologStatusQuery")]
    public class TIOPrologStatusQuery : TIOPrologMachineCommon
    {}

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologStatusResponse")]
    public class TIOPrologStatusResponse : TIOPrologStatusStockDeliveryCommon
    {
        /// <summary>
        /// An absent MachineOperational attribute leaves this false.
        /// </summary>
        [XmlIgnore]
        public bool MachineOperational { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlAttribute("MachineOperational")]
        public string MachineOperationalXml
        {
            get { return BooleanConverter.ToString(MachineOperational, BooleanConverter.Mode.AsString); }
            set { MachineOperational = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// TenantID and StockLocationID are declared here and in TIOPrologStockDeliveryCommand, not
        /// in the common base, so TIOPrologStockDeliveryResponse carries neither; moving them up
        /// would add both attributes to that response.
        /// </summary>
        [XmlAttribute("TenantID")]
        public int TenantID { get; set; }

        [XmlAttribute("StockLocationID")]
        public int StockLocationID { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologStockDeliveryCommand")]
    public class TIOPrologStockDeliveryCommand : TIOPrologStatusStockDeliveryCommon
    {
        /// <summary>
        /// Numeric here, whereas TIOSysManOutputControlCommon and the sysman pack records carry
        /// TenantID as a string.
        /// </summary>
        [XmlAttribute("TenantID")]
        public int TenantID { get; set; }

        [XmlAttribute("StockLocationID")]
        public int StockLocationID { get; set; }
    }

    /// <summary>
    /// Prolog class for interaction WaWi with Fenriria.Rx200.Main (Prolog). Finite automaton prolog.dia
    /// </summary>
    [XmlRoot("TIOPrologStockDeliveryResponse")]
    public class TIOPrologStockDeliveryResponse : TIOPrologStatusStockDeliveryCommon
    {
        /// <summary>
        /// Only the delivery response has ItSystemText; an absent attribute leaves it null.
        /// </summary>
        [XmlAttribute("ItSystemText")]
        public string ItSystemText { get; set; }
    }
}
