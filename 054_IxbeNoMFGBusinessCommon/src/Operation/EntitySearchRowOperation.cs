/*
 * Opens a floating row-search form for the entry entity this operation is bound to.
 * ExecuteOperation hands off to ShowSearchRowView, which reads the entity key from the operation
 * parameter. If that entity has no rows, it shows a message instead of opening the form. Otherwise
 * it passes the key to the form as the OperationObjectKey custom parameter.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 查找/定位分录行 操作
    /// </summary>
    public class EntitySearchRowOperation : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new EntitySearchRowOperation();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();

            //显示分录行查找界面
            ShowSearchRowView();

            // The result is an empty OperationResult, whether or not the form was opened.
            return result;
        }

        private void ShowSearchRowView()
        {
            OperationParameter parameter = this.FormOperation.Parmeter;
            string operationObjectKey = parameter.OperationObjectKey;

            // With zero rows there is nothing to search, so the method returns before building the
            // form parameter.
            if (this.View.Model.GetEntryRowCount(operationObjectKey) == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有可进行查找的分录行！", "015065000020343", SubSystemType.MFG));
                return;
            }
            DynamicFormShowParameter formParam = new DynamicFormShowParameter();
            formParam.OpenStyle.ShowType = ShowType.Floating;//悬浮
            formParam.FormId = "MFG_EntitySearchRow";
            formParam.CustomParams.Add("OperationObjectKey", operationObjectKey);
            this.View.ShowForm(formParam);
        }
    }
}
