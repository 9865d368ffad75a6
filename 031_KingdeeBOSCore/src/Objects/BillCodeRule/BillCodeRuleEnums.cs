/*
 * Enumerations for bill numbering: when a number-repair computation runs, which scenario generated
 * a number, and the status of a repaired number.
 */
namespace Kingdee.BOS.Core.Objects.BillCodeRule
{
    /// <summary>
    /// 计算补号时机
    /// </summary>
    public enum ComputeRepairNoTimingEnum
    {
        GetBillNo = 0,
        SaveSuccess = 1,
        InsertSaveFail = 2,
        UpdateSaveFail = 3,
        DeleteSuccess = 4
    }

    /// <summary>
    /// 生成单据编号场景
    /// </summary>
    public enum GenerateBillNoSceneEnum
    {
        /// <summary>
        /// UnKnown is 0, so an unassigned scene value reads as UnKnown rather than Operation.
        /// </summary>
        UnKnown = 0,
        Operation = 1,
        Model = 2,
        Function = 3,
        SystemFunction = 4,
        PlugIn = 5,
        Proxy = 6,
        ComputeService = 7,
        ManualRepair = 8
    }

    /// <summary>
    /// 补号状态
    /// </summary>
    public enum RepairNoStatusEnum
    {
        UnConfirm = 0,
        Available = 1,
        /// <summary>
        /// 补号
        /// </summary>
        Repair = 2
    }
}
