using System;
using System.Collections.Generic;
using static Kingdee.BOS.Core.BosCheck.BosCheckInfo;

namespace Kingdee.BOS.Core.BosCheck.Dto
{
    /// <summary>
    /// 返回对象
    /// </summary>
    [Serializable]
    public class ResponseDto
    {
        /// <summary>
        /// code：状态码，0表示正常
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// msg：异常错误提示
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ResponseDto()
        {
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        /// <returns></returns>
        public bool IsOk()
        {
            // Only zero means success; any other code is a failure, with Msg holding the text.
            return this.Code == 0;
        }
    }

    /// <summary>
    /// 自动修复返回对象
    /// </summary>
    [Serializable]
    public class AutoRepairResponseDto : ResponseDto
    {
        /// <summary>
        /// Number of items the repair changed, meaningful when IsOk is true.
        /// </summary>
        public int RepairedCount { get; set; }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AutoRepairResponseDto()
        {
        }
    }

    /// <summary>
    ///     检测结果返回对象
    /// </summary>
    [Serializable]
    public class BosCheckResultResponseDto : ResponseDto
    {
    }

    /// <summary>
    ///     检测结果明细返回对象
    /// </summary>
    [Serializable]
    public class BosCheckResultDetailResponseDto : ResponseDto
    {
        /// <summary>
        ///     检测任务明细
        /// </summary>
        public List<BosCheckTaskDetail> TaskDetails { get; set; }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public BosCheckResultDetailResponseDto()
        {
            // Starts as an empty list so callers can add or enumerate without a null check.
            TaskDetails = new List<BosCheckTaskDetail>();
        }

        /// <summary>
        /// 检测任务接口子对象
        /// </summary>
        [Serializable]
        public class BosCheckTaskDetail
        {
            /// <summary>
            /// 明细Id
            /// </summary>
            public string DetailId { get; set; }

            /// <summary>
            /// 条目Id
            /// </summary>
            public string EntryId { get; set; }

            /// <summary>
            /// 序号
            /// </summary>
            public int Seq { get; set; }

            /// <summary>
            /// 检测对象
            /// </summary>
            public string CheckObject { get; set; }

            /// <summary>
            /// Display name of the checked object, next to its identifier in CheckObject.
            /// </summary>
            public string CheckObjectName { get; set; }

            /// <summary>
            /// 插件名称
            /// </summary>
            public string CheckPlugInName { get; set; }

            /// <summary>
            /// 检测子项编码
            /// </summary>
            public string CheckSubItemCode { get; set; }

            /// <summary>
            /// 检测子项名称
            /// </summary>
            public string CheckSubItemName { get; set; }

            /// <summary>
            /// 检测结果类别
            /// </summary>
            public BosCheckResultType CheckResultType { get; set; }

            /// <summary>
            /// 检测结果类别名称
            /// </summary>
            public string CheckResultTypeName => GetBosCheckResultTypeName(CheckResultType);

            /// <summary>
            /// 自动修复
            /// </summary>
            public bool SupportRepair { get; set; }

            /// <summary>
            /// 修复参数
            /// </summary>
            public string RepairParameters { get; set; }

            /// <summary>
            /// 描述
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            ///     检测类型
            /// </summary>
            public BosCheckType CheckType { get; set; }

            /// <summary>
            ///     检测类型名称
            /// </summary>
            public string CheckTypeName => GetBosCheckTypeName(CheckType);

            /// <summary>
            /// 检测项Id
            /// </summary>
            public string CheckItemId { get; set; }

            /// <summary>
            /// 检测项名称
            /// </summary>
            public string CheckItemName { get; set; }

            /// <summary>
            /// 检测项描述
            /// </summary>
            public string CheckItemDesc { get; set; }
        }
    }
}
