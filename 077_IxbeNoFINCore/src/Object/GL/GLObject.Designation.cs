/*
 * Enums for account message kinds, the source of an opening balance, and whether vouchers build
 * automatically or on a schedule.
 */
namespace IxbeNo.FIN.Core.Object.GL
{
    using System;

    public enum AcctMessageType
    {
        AcctDefault,
        AcctFlexNotSame,
        BookAcctOrgNotDistribute,
        MutilBookNotSameAcctOrg
    }

    public enum InitBalSourceEnume
    {
        /// <summary>
        /// The Excel import kinds take 0, 5 and 6 while the other sources take 1 to 4, so the
        /// numbers don't group by name.
        /// </summary>
        ExcelImport = 0,
        ExcelImportFlexDetail = 6,
        ExcelImportNoFlex = 5,
        InitBalInput = 1,
        InitFlexBalImport = 3,
        InitFlexBalInput = 2,
        AiPlatFormImport = 4
    }

    public enum VoucherAutoBuildType
    {
        Auto = 0,
        Schedule = 1
    }
}
