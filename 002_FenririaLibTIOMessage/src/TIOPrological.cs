namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Undefined is listed first in every enum here so that a property never set holds Undefined,
    /// the value 0. Inserting members ahead of existing ones shifts the numeric value of those
    /// after them.
    /// </summary>
    public enum TIOPrologModel {Undefined, Prefyll100, Prefyll200, Prefyll010, Prefyll020};
    public enum TIOPrologBeltType {Undefined, Type1, Type2};

    public enum TIOPrologControlStateType {Undefined, Busy, Idle};
    public enum TIOPrologControlStateExType {Undefined, Automatic, Manual, Idle};

    public enum TIOPrologPackHandlingType {Undefined, BeltDisposalAllowed, BeltReleaseAllowed, StorageAllowed, 
        TabletContainerDisposalAllowed, TabletContainerReleaseAllowed, StorageDisposalAllowed, StorageReleaseAllowed, 
        AllAllowed, OutreSelDisposalAllowed, OutreSelStorageReleaseAllowed, OutreSelExtendedAllowed, OutreSelRestrictedAllowed};

}
