/*
 * Opens the share form when the user's context has a non-blank token key, and otherwise shows a
 * binding warning. In both cases the base ExecuteOperation runs afterwards and its result is
 * returned.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class WBShare : AbstractDynamicFormOperationExt
    {
        protected override IOperationResult ExecuteOperation()
        {
            // The null check comes first, so Trim is only called on a non-null key.
            if (this.View.Context.WeiboAuthInfo.TokenKey == null || string.IsNullOrEmpty(this.View.Context.WeiboAuthInfo.TokenKey.Trim()))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("您的帐号未与云之家帐号进行绑定。", "002011030023085", SubSystemType.BOS));
            }
            else
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "BOS_WBShare";
                this.View.ShowForm(showParameter);
            }
            return base.ExecuteOperation();
        }

        public override IFormOperation GetNewInstance()
        {
            return new WBShare();
        }
    }
}
