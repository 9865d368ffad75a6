/*
 * Extends an HTTP operation result with an error code and an empty-data flag, and maps both to a
 * one-letter write-back status.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Objects
{
    public class HttpEventHandleResult : HttpOperationResult
    {
        public string ErrorCode { get; set; }

        public bool IsEmptyData { get; set; }

        /// <summary>
        /// I:等待回写;S:处理成功;F:处理失败;
        /// </summary>
        public string WriteBackStatus
        {
            get
            {
                // 标记需要预先回写的情况：事件跳转成功但，无需实际处理的情况；
                if (this.IsEmptyData)
                {
                    // IsEmptyData is checked before Success, so a successful call with no data
                    // still reports I.
                    return "I";
                }
                return this.Success ? "S" : "F";
            }
        }
    }
}
