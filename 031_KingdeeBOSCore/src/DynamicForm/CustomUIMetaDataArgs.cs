/*
 * Carries the form metadata and an LCId value for a custom user interface, as plain settable
 * properties with no checks.
 */
using Kingdee.BOS.Core.Metadata;


namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 自定义用户界面参数
    /// </summary>
    public class CustomUIMetaDataArgs
    {
        /// <summary>
        /// 可以通过元数据可以反向找到OBJECTID
        /// </summary>
        public FormMetadata FormMetadata { get; set; }

        #region 变量

        public int LCId { get; set; }
        #endregion
    }
}
