/*
 * Deposit operation types numbered 1 to 5 but declared alphabetically. None is 0, so an unset
 * value matches no member.
 */
namespace IxbeNo.FIN.Core.Object
{
    using System;

    public enum DepositOperaType
    {
        AutoScheme = 3,
        HandleDeposit = 5,
        HandleScheme = 1,
        IntimeScheme = 2,
        SyncUpdate = 4
    }
}
