/*
 * Collects validation errors from flow elements and turns them into operation results.
 */
namespace Kingdee.BOS.Core.BusinessFlow
{
    public class ValidationResult
    {
        private System.Collections.Generic.List<ValidationError> _errors = new System.Collections.Generic.List<ValidationError>();

        /// <summary>
        /// True only while no error has been added; the separate ErrorMessage property does not
        /// affect it.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this._errors.Count == 0;
            }
        }

        public string ErrorMessage
        {
            get;
            set;
        }

        public void AddError(ValidationError error)
        {
            this._errors.Add(error);
        }

        /// <summary>
        /// Produces one failed OperateResult per error, in the order the errors were added. Each
        /// result carries the error's message and a localized title loaded by resource id. ObjectId
        /// is not copied, and with no errors the result is an empty collection.
        /// </summary>
        public Kingdee.BOS.Core.DynamicForm.OperateResultCollection GetOperateResult()
        {
            if (this._errors == null)
            {
                return null;
            }

            Kingdee.BOS.Core.DynamicForm.OperateResultCollection result = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();
            foreach (ValidationError item in this._errors)
            {
                Kingdee.BOS.Core.DynamicForm.OperateResult error = new Kingdee.BOS.Core.DynamicForm.OperateResult
                {
                    Message = item.ErrorMessage
                };
                error.SuccessStatus = false;
                error.Name = Kingdee.BOS.Resource.ResManager.LoadKDString("流程发布", "014010000001817", Kingdee.BOS.Resource.SubSystemType.BASE);
                result.Add(error);
            }

            return result;
        }
    }

    public class ValidationError
    {
        public string ObjectId
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
