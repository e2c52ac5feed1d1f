/*
 * Enumerations for slot commands: error codes, result states and option flags. Only the mode enum
 * sets explicit values, so every other member's integer is its declaration position, which matters
 * wherever these are stored or compared as numbers.
 */
namespace Fenriria.Lib.TIOMessage.SlotMessages
{
  /// <summary>
  /// Members come in pairs, each field's invalid value followed by its Missing value, so with
  /// implicit numbering the invalid code is even and the Missing code odd: sceCommand is 0,
  /// sceCommandMissing 1, sceSlotNumber 2.
  /// </summary>
  public enum TIOSlotCmdError
  {
    sceCommand,
    sceCommandMissing,
    sceSlotNumber,
    sceSlotNumberMissing,
    sceBarCode,
    sceBarCodeMissing,
    sceWidth,
    sceWidthMissing,
    sceHeight,
    sceHeightMissing,
    sceDepth,
    sceDepthMissing,
    sceOrderNumber,
    sceOrderNumberMissing,
    sceDate,
    sceDateMissing,
    sceMode,
    sceModeMissing,
    sceState,
    sceStateMissing,
    sceComment,
    sceCommentMissing,
    sceEnabled,
    sceEnabledMissing,
    sceYear,
    sceYearMissing,
    sceMonth,
    sceMonthMissing,
    sceDay,
    sceDayMissing,
    sceHour,
    sceHourMissing,
    sceMinute,
    sceMinuteMissing,
    sceSecond,
    sceSecondMissing,
    sceWaWi,
    sceWaWiMissing,
    sceQuantity,
    sceQuantityMissing,
    sceMachineReady,
    sceMachineReadyMissing,
    sceSlotFree,
    sceSlotFreeMissing,
    sceExpress,
    sceExpressMissing,
    sceKsIndicator,
    sceKSIndicatorMissing,
    sceOrderNumberAction,
    sceOrderNumberActionMissing,
    sceInterpreter,
    sceInterpreterMissing,
    sceData,
    sceDataMissing
  };

  /// <summary>
  /// No is 0, Yes is 1 and sceNone, at 2, means no value; the KS indicator, machine ready, WaWi and
  /// slot free enums share this negative, positive, none order.
  /// </summary>
  public enum TIOSlotCmdExpress
  {
    sceNo,
    sceYes,
    sceNone
  };

  public enum TIOSlotCmdInterpreterCmds
  {
    scICmdsSysinfoComputernameVRGet,
    scICmdsSysinfoComputernameVR,
    scICmdsPrologControlStart,
    scICmdsPrologControlStop,
    scICmdsPrologControlStatus,
    scICmdsPrologControlRunning,
    scICmdsPrologControlStopped,
    scICmdsPrologControlError
  };

  public enum TIOSlotCmdKSIndicator
  {
    scksIndicatorNo,
    scksIndicatorYes,
    scsksNone
  };

  /// <summary>
  /// The empty value comes first here, so a default-initialised state is scsNone rather than scsOk.
  /// </summary>
  public enum TIOSlotCmdState
  {
    scsNone,
    scsOk,
    scsWrongDatas,
    scsError,
    scsInputTimeOut,
    scsNoPlace,
    scsSlotInUse,
    scsWaWiNoAnswer,
    scsWaWiWrongOrderNumber,
    scsWaWiNeedsKS,
    scsWaWiNeedsExperyDate,
    scsWaWiCold,
    scsWaWiDoNotInsert,
    scsWaWiEANError,
    scsSlotNotAktive,
    scsWaWiWrongDatas,
    scsNoColdPlace,
    scsGrabOrSuckNotPossible,
    scsWawiChargenumber,
    scsConveyorNoAnswer
  };

  /// <summary>
  /// Explicit values keep both real modes at 0 and 1, with scmNone at -1.
  /// </summary>
  public enum TIOSlotCmdMode
  {
    scmNone = -1,
    scmOnErrorGoOn = 0,
    scmOnErrorComeBack = 1
  };

  public enum TIOSlotCmdMachineReady
  {
    scmrNotReady,
    scmrReady,
    scmrNone
  };

  public enum TIOSlotCmdWaWi
  {
    scwDoNotCallWawi,
    scwCallWaWi,
    scwNone
  };

  public enum TIOSlotCmdSlotFree
  {
    scsfOccupied,
    scsfFree,
    scsfNone
  };

  public enum TIOSlotCmdOrderNumberAction
  {
    scOrderNumberActionYes,
    scOrderNumberActionNo,
    scOrderNumberPrologFromProlog,
    scOrderNumberMachineOn,
    scOrderNumberActionNone
  };
}
