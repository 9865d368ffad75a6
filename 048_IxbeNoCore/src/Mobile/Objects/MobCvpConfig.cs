using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// Row is zero-based. LocalFieldFsValue is typed object, so it can hold any value and readers
    /// must check its type.
    /// </summary>
    public class MobCvpConfig
    {
        /// <summary>
        /// row行号（0-index）
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 本地字段
        /// </summary>
        public string LocalFieldKey { get; set; }

        /// <summary>
        /// 目标字段
        /// </summary>
        public string BillFieldKey { get; set; }

        /// <summary>
        /// 目标单据
        /// </summary>
        public string BillFormId { get; set; }

        /// <summary>
        /// 本地字段的值赋值项
        /// </summary>
        public object LocalFieldFsValue { get; set; }
    }
}
