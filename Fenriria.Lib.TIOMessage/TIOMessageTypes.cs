namespace Fenriria.Lib.TIOMessage
{
    public enum TIOMessageOuterRootName
    {
        NONE,
        XML,
        WaWi,
        WWKS2
    }

    public enum StockOutputOrigin
    {
        sorOther,
        sorAcknowledge,
        sorVisuOrder,
        sorExtOrder,
        sorTransfer
    }

    public enum PackState
    {
        Available = 0,
        AvailableEmergency = 1,
        BlockedStockCheck = 2,
        Missing = 3
    }

    public enum LabelState
    {
        Unknown = 0,
        Unlabeled = 1,
        WaitForLabel = 2,
        Labeled = 3,
        Failed = 4
    }

    public static class AMsgOrderState
    {
        public const int New = -1;
        public const int InProgress = 0;
        public const int InQueue = 1;
        public const int QueueFull = 2;
        public const int Aborted = 3;
        public const int Finished = 4;
        public const int QuantityChanged = 5;
        public const int BarcodeInfo = 6;
    }

    public static class IMsgState
    {
        public const string DeliveryNumberNewDelivery = "Wareneingang";
        public const string DeliveryNumberStockReturn = "Ruecklaufer";
        public const string DeliveryNumberStockReturnPills = "Angebrochene";

        public const int NewDelivery = 0;
        public const int StockReturn = 1;
        public const int NewDeliveryStart = 2;
        public const int NewDeliveryEnd = 3;
        public const int PickingIndicatorStockReturn = 4;
        public const int PickingIndicatorNewDelivery = 5;
        public const int PackWasInput = 6;
        public const int PackWasNotInput = 7;
        public const int PackChangedExpiryDate = 16;

        public const int Timeout = -1;
        public const int InputAllowed = 0;
        public const int InputProhibited = 1;
        public const int ExpirationDateRequired = 2;
        public const int PickingIndicatorRequired = 4;
        public const int InputAllowedIntoFrideOnly = 5;
        public const int BachtNumberRequired = 6;
    }

    public enum StorageOrigin
    {
        soUnknown,
        soManual,
        soProLog,
        soTransferBelt,
        soMedPort,
        soInfeed
    }

    public enum TIOTransSysOutputRestrictionType
    {
        None,
        Width,
        Height,
        Length,
        SpaceDiagonal,
        DimensionFaceDiagonal,
        Volume,
        TotalDimensionBodyDiagonal
    }

    public enum TIOTransSysPackHandlingType
    {
        Default,
        PushToBelt
    }

    public enum TIOTransSysOrderCommandType
    {
        Clear,
        PackData,
        Select,
        Start
    }

    public enum TIOTransSysOrderStatusType
    {
        OK,
        NotSelected,
        NotReady,
        NotOperational,
        GenericError
    }

    public enum TIOTransSysPackDetailsType
    {
        None,
        Basic,
        Complete
    }

    public enum TIOTransSysProtocolMode
    {
        Basic,
        Fenriria,
        Auto
    }

    public enum TIOSysManOutputControlCommand
    {
        occCancel
    }

    public enum TIOSysManOutputControlStatus
    {
        ocrOk,
        ocrOrderNotFound
    }

    public enum IOSysManStockChangeResult
    {
        Success,
        Failed
    }

    public enum TIOPrologControlCommandType
    {
        None,
        Reset,
        StartStockDelivery,
        StartStockReturn,
        Stop,
        Suspend,
        Resume,
        SignalOff
    }

    public enum TIOPrologControlResultType
    {
        None,
        OK,
        Failed
    }

    public enum TIOPrologControlStateType
    {
        None,
        Idle,
        Suspended,
        StockReturn,
        StockDelivery
    }

    public enum TIOPrologControlStateExType
    {
        None,
        WaitForStart,
        Running,
        Error
    }

    public enum SysManPrologStateExType
    {
        None,
        WaitForStart,
        Running,
        Error
    }

    public enum MedPortResponseStatus
    {
        None,
        InQueue,
        InProgress,
        Finished,
        QueueFull,
        RejectedByItSystem,
        RejectedByMachine
    }

    public enum MedPortResponseReason
    {
        None,
        NotAllowed,
        ExpirationDateRequired,
        StockLocationRequired,
        FridgeRequired,
        BatchNumberRequired,
        UnknownPackDimensions,
        MeasurementError,
        PackAcknowledged,
        InputBroken,
        NoSpaceInMachine,
        InvalidExpirationDate,
        TimeoutWaitingForPack,
        UnknownTenant,
        UnknownStockLocation
    }

    public enum InfeedInputResponseStatus
    {
        None,
        InQueue,
        InProgress,
        Finished,
        QueueFull,
        RejectedByItSystem,
        RejectedByMachine,
        WaitingForPack,
        Aborted
    }

    public enum InfeedInputResponseReason
    {
        None,
        NotAllowed,
        ExpirationDateRequired,
        StockLocationRequired,
        FridgeRequired,
        BatchNumberRequired,
        UnknownPackDimensions,
        MeasurementError,
        PackAcknowledged,
        InputBroken,
        NoSpaceInMachine,
        InvalidExpirationDate,
        TimeoutWaitingForPack,
        UnknownTenant,
        UnknownStockLocation,
        NoSpaceOnBelt,
        EmergencyStop,
        InternalError,
        SystemNotActive,
        InputProcessInProgress
    }

    public enum OutputResponseStatus
    {
        New,
        Aborted,
        QueueFull,
        InQueue,
        InProgress,
        Finished
    }

    public enum MedPortStatusItSystem
    {
        None,
        WaitForResponse,
        Accepted,
        Rejected
    }

    public enum MedPortStatusPlc
    {
        None,
        WaitForInputResponse,
        AcceptedForInput,
        WaitForPackFeedback,
        WaitForInnerGateOpen,
        InnerGateOpened,
        WaitForInnerGateClose,
        WaitForOutputSelectionResponse,
        WaitForInnerGateOpenOutput,
        InnerGateOpenedOutput,
        WaitForOutputPack,
        WaitForAbortActualTaskResponse,

        Rejected
    }

    public enum InfeedInputMessageStatus
    {
        PackPlaced,
        AbortInfeedInputRequest
    }

    public enum TIOPrologModel
    {
        None,
        InternLeft,
        InternRight,
        ExternLeft,
        ExternRight
    }

    public enum TIOPrologBeltType
    {
        None,
        SinglePack,
        MultiplePacks
    }

    public enum TIOPrologPackHandlingType
    {
        None,
        Ignore,
        Discard,
        Input
    }

    public interface INewMessageRecord
    {
        TIOMessageRecord NewRecord();
    }
}
