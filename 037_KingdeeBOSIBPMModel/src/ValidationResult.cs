/*
 * Collects validation errors and reports validity as having none; GetOperateResult turns each
 * collected error into a failed OperateResult for the caller.
 */
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.IBPM.Model
{
    public class ValidationResult
    {
        /// <summary>
        /// ErrorMessage is not consulted here; only added errors make the result invalid.
        /// </summary>
        public bool IsValid { get { return _errors.Count == 0; } }

        public string ErrorMessage { get; set; }

        public void AddError(ValidationError error)
        {
            _errors.Add(error);
        }

        /// <summary>
        /// 获取操作结果
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.Core.DynamicForm.OperateResultCollection GetOperateResult()
        {
            if (_errors == null)
            {
                return null;
            }

            // With no errors this returns an empty collection.
            Kingdee.BOS.Core.DynamicForm.OperateResultCollection res = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();

            foreach (ValidationError item in _errors)
            {
                // 输出错误信息项
                Kingdee.BOS.Core.DynamicForm.OperateResult errorInfo = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                // Only the message is carried over; ObjectId is dropped, and every entry gets the
                // same localized operation name.
                errorInfo.Message = item.ErrorMessage;
                errorInfo.SuccessStatus = false;
                errorInfo.Name = ResManager.LoadKDString("流程发布", "014010000001817");
                res.Add(errorInfo);
            }

            return res;
        }

        private List<ValidationError> _errors = new List<ValidationError>();
    }

    public class ValidationError
    {
        public string ObjectId { get; set; }

        public string ErrorMessage { get; set; }
    }

}
