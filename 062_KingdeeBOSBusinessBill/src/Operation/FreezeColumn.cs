/*
 * Lets the user freeze columns of one entry grid on a bill, list or system report view, and
 * remembers the choice per user and form. DoAuthPermission decides whether the operation may run,
 * and its refusals are described in OperateResult. ExecuteOperation opens the modal
 * BOS_FreezeColumn dialog, seeded with the saved setting or an empty default. The dialog's
 * callback passes the chosen left and right columns to Freeze. Freeze applies them to the grid and
 * stores them as a "left,right,entityKey" string in the view's user parameter data.
 */
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 冻结列
	/// </summary>
	public class FreezeColumn : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取新示例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new FreezeColumn();
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // The result stays null, so the operation returns no result object; its effect comes
            // from the dialog callback.
            IOperationResult result = null;

            // 单据视图和列表视图支持
            if (this.View != null)
            {
                // Nothing is frozen here; columns change only when the dialog's callback runs
                // HandleResult.
                DoFrezzeColumn();
            }
            return result;
        }

        /// <summary>
        /// 功能权限检查
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            bool doPermission = DoFreezeColumnAuthPermission(result);

            // 未通过权限检查且SelectedIDs为空时，提示权限检查信息
            if (!doPermission && ListUtils.IsEmpty(SelectedIDs))
            {
                // The first OperateResult entry is always present on a refusal, because every
                // false path in DoFreezeColumnAuthPermission assigns GetPermissionAuthResult()
                // first.
                this.View.ShowMessage(result.OperateResult[0].Message, MessageBoxType.Advise);
            }
            return (doPermission);
        }

        /// <summary>
        /// 执行冻结列-功能权限检查
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool DoFreezeColumnAuthPermission(IOperationResult result)
        {
            // 操作权限id没设置，则不控制权限
            if (String.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                // A blank or whitespace PermissionItemId means this operation is not
                // permission-controlled.
                return true;
            }
            else
            {
                // 列表忽略功能权限检查
                if (this.View is IListView)
                {
                    return true;
                }
                else if (this.View is IBillView)
                {
                    // An unsaved bill can have a null primary key; the check then runs with an
                    // empty focus id.
                    string foucsId = "";
                    if (this.BillView.Model.GetPKValue() != null)
                    {
                        foucsId = this.BillView.Model.GetPKValue().ToString();
                    }
                    // 操作控制-执行冻结列做冻结权限检查
                    if (!this.FuncPermissionAuth(foucsId))
                    {
                        // The refusal details go into the caller's result so DoAuthPermission can
                        // show the first message.
                        result.OperateResult = GetPermissionAuthResult();
                        return false;
                    }
                }
                else
                {
                    // System reports are checked with no focus id, and a refusal here fills in
                    // OperateResult.
                    if (this.View is ISysReportView)
                    {
                        // 操作控制-执行冻结列做冻结权限检查
                        if (this.FuncPermissionAuth(new string[] { "" }).Length == 0)
                        {
                            // FuncPermissionAuth returns the ids that passed, so an empty array
                            // means the single blank id was refused.
                            result.OperateResult = GetPermissionAuthResult();
                            return false;
                        }
                        return true;
                    }
                    else if (this.View != null)
                    {
                        // Any other non-null view type is refused outright; a null view falls
                        // through to the final true.
                        result.OperateResult = GetPermissionAuthResult();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 执行冻结列
        /// </summary>
        private void DoFrezzeColumn()
        {
            // 参数获取操作子实体key的检查
            if (FormOperation.Parmeter == null)
            {
                return;
            }

            // 获取当前操作子实体key
            string entityKey = FormOperation.Parmeter.OperationObjectKey;
            // The default has the saved layout with empty left and right columns, e.g. entity key
            // FEntity gives ",,FEntity".
            string entryCol = ",," + entityKey;

            // 获取界面参数
            DynamicObject dyData = this.View.Model.ParameterData;
            if (dyData != null)
            {
                // A non-blank saved value replaces the default as is, even if it was stored for a
                // different entity key.
                entryCol = ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyData["FreezeColumn"]) ? entryCol : dyData["FreezeColumn"].ToString();
            }

            // 构造打开表单参数
            DynamicFormShowParameter showParams = new DynamicFormShowParameter();
            // The dialog receives the current setting string as myParas and the operated entity
            // key as myEntity.
            showParams.FormId = "BOS_FreezeColumn";
            showParams.OpenStyle.ShowType = ShowType.Modal;
            showParams.CustomParams.Add("myParas", entryCol);
            showParams.CustomParams.Add("myEntity", entityKey);

            // 弹出动态表单-冻结列并处理返回值
            this.View.ShowForm(showParams, (result) =>
            {
                HandleResult(result);
            });
        }

        /// <summary>
        /// 处理对话框返回值
        /// </summary>
        /// <param name="result"></param>
        private void HandleResult(FormResult result)
        {
            // ReturnData must be an object array with at least two elements: index 0 is the left
            // column, index 1 the right.
            if (result != null && result.ReturnData != null && result.ReturnData is object[])
            {
                object[] resObj = (object[])result.ReturnData;
                string s0 = resObj[0].ToString();
                string s2 = resObj[1].ToString();
                Freeze(s0, s2);
            }
        }

        /// <summary>
        /// 冻结
        /// </summary>
        /// <param name="leftColumn"></param>
        /// <param name="rightColumn"></param>
        private void Freeze(string leftColumn, string rightColumn)
        {
            // 参数获取操作子实体key的检查
            if (FormOperation.Parmeter == null)
            {
                return;
            }

            // 获取当前操作子实体key
            string entityKey = FormOperation.Parmeter.OperationObjectKey;

            // 获取基础资料实体控件，通过key获取
            EntryGrid entity = this.View.GetControl<EntryGrid>(entityKey);

            // 设置左右冻结列
            entity.SetFrozen(leftColumn.ToUpperInvariant(), rightColumn.ToUpperInvariant());

            // 定义保存数据
            string resObj = leftColumn + "," + rightColumn + "," + entityKey;

            // 创建保存数据库的用户参数
            BusinessInfo paraDynamicFormBusinessInfo = FormMetaDataCache.GetCachedFormMetaData(
                this.View.Context, "BOS_BillUserParameter")
                .BusinessInfo;

            // 保存用户参数
            bool saveOk = true;
            // When a parameter record already exists, only its FreezeColumn field changes and the
            // whole ParameterData is saved under this form id and user id.
            if (this.View.Model.ParameterData != null) // 存在数据库中界面参数
            {
                this.View.Model.ParameterData["FreezeColumn"] = (object)resObj;
                saveOk = UserParamterServiceHelper.Save(this.View.Context,
                    paraDynamicFormBusinessInfo,
                    this.View.Model.ParameterData,
                    this.View.BusinessInfo.GetForm().Id,
                    this.View.Context.UserId,
                    "UserParameter");
            }
            else // 没有找到存在数据库中界面参数，首先创建一条记录
            {
                // With no record yet, a new one is inserted holding only FreezeColumn.
                // ParameterData is then reloaded so the next DoFrezzeColumn finds the saved value
                // instead of the default.
                Dictionary<string, object> pramsMap = new Dictionary<string, object>();
                pramsMap.Add("FreezeColumn", (object)resObj);

                // 创建界面Paramter
                saveOk = UserParamterServiceHelper.InsertNewUserParammter(this.View.Context,
                    paraDynamicFormBusinessInfo,
                    this.View.BusinessInfo.GetForm().Id,
                    this.View.Context.UserId,
                    pramsMap);

                // 装载ParameterData
                this.View.Model.ParameterData = UserParamterServiceHelper.Load(this.View.Context,
                    paraDynamicFormBusinessInfo,
                    this.View.Context.UserId,
                    paraDynamicFormBusinessInfo.GetForm().Id,
                    "UserParameter");
            }

            if (!saveOk)
            {
                // A failed save only shows an advisory message; the columns already frozen on the
                // grid stay frozen for this session.
                this.View.ShowMessage(ResManager.LoadKDString("冻结列设置保存失败", "002012030021438", Kingdee.BOS.Resource.SubSystemType.BOS), MessageBoxType.Advise);
            }
        }
	}
}
