/*
 * Status enums for workbench automation, checks and overall item state. Several members alias
 * others, and Description attributes carry the display text.
 */
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Core
{
    public enum WorkbenchAutoMateStatus
    {
        Nonexecution = 0,
        Succeed = 1,
        Failure = 2,
        Exception = 3,
        Executing = 4,
        Executioned = 5,
        // 053 Workbench forms: the same states under other names; the rest next free numbers (no evidence)
        Finish = Executioned,
        /// <summary>
        /// Running, Failed and NotExecute equal 4, 2 and 0, so they compare equal to the originals,
        /// and Enum.ToString may print either name.
        /// </summary>
        Running = Executing,
        Failed = Failure,
        NotExecute = Nonexecution,
        /// <summary>
        /// New states continue from 6 after Executioned (5).
        /// </summary>
        Predicting = 6,
        NoAutoMate = 7,
        Stop = 8,
        End = 9,
        PartSuccess = 10

    }

    public enum WorkbenchCheckStatus
    {
        /// <summary>
        /// Running and NotStart repeat the descriptions of Checking and Nochecking, so text looked
        /// up by value is the same whichever name resolves.
        /// </summary>
        [Description("未检测状态")]
        Nochecking = 0,
        [Description("检测中")]
        Checking = 1,
        // 053 WorkbenchViewEditH5: the same states under other names
        [Description("检测中")]
        Running = Checking,
        [Description("未检测状态")]
        NotStart = Nochecking

    }

    public enum WorkbenchStatus
    {
        /// <summary>
        /// Undefined is 0 and has no Description, so it is what an unset WorkbenchStatus holds.
        /// </summary>
        Undefined = 0,
        [Description("未开始")]
        NotStarted = 1,
        [Description("未通过")]
        NotPass = 2,
        [Description("待确认")]
        Unconfirmed = 3,
        [Description("已完成")]
        Completed = 4,
        /// <summary>
        /// Shares its display text with Completed but stays a distinct value, 5 against 4.
        /// </summary>
        [Description("已完成")]
        CompletedByManmade = 5
    }
}
