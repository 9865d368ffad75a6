/*
 * Approval levels 0 to 15 carry explicit values, so their declaration order does not matter;
 * InvalidApprovalLevel shares None's value.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum EnumApprovalLevel
    {
        /// <summary>
        /// Because None is -1 rather than 0, default(EnumApprovalLevel) is Level_0; an unset level
        /// must be set to None explicitly.
        /// </summary>
        None = -1,
        Level_0 = 0,
        Level_1 = 1,
        Level_10 = 10,
        Level_11 = 11,
        Level_12 = 12,
        Level_13 = 13,
        Level_14 = 14,
        Level_15 = 15,
        Level_2 = 2,
        Level_3 = 3,
        Level_4 = 4,
        Level_5 = 5,
        Level_6 = 6,
        Level_7 = 7,
        Level_8 = 8,
        Level_9 = 9,
        /// <summary>所有级次. 16 is the next free number, chosen without evidence.</summary>
        All = 16,
        /// <summary>无效级次（同None）</summary>
        InvalidApprovalLevel = None
    }
}
