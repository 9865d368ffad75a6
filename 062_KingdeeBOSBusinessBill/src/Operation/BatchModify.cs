/*
 * Opens the bulk-edit form for rows selected in a list, after three checks: a row must be
 * selected, the user must hold the bulk-edit function permission, and the bill must have at least
 * one field open to bulk edit. Execute loads the form metadata and the field function-control
 * list, filters the bill's fields against both, and stops with a warning when no field is left.
 * Otherwise it shows BD_BulkEdit and then hands over to the base Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Const;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 批量修改
    /// </summary>
    public class BatchModify : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 获取新的操作实例
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new BatchModify();
        }
        /// <summary>
        /// 操作执行
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            ListSelectedRowCollection selectedRows = base.ListView.SelectedRowsInfo;
            // A null CurrentSelectedRowInfo means nothing is selected, so the operation stops with
            // a warning before any permission or metadata work.
            if (base.ListView.CurrentSelectedRowInfo == null)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BASE));
                return false;
            }

            #region 单据批改权限
            // A failed function-permission check ends the operation with false before any metadata
            // is loaded.
            if (!base.FuncPermissionAuth("", true, "", true))
            {
                return false;
            }
            #endregion

            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, this.View.BillBusinessInfo.GetForm().Id);

            // Fields listed under function-control type "1" go into a case-insensitive set, so a
            // listed key "FNOTE" also excludes a field keyed "FNote" below.
            List<FieldFuncControlInfo> infoList = MetaDataServiceHelper.GetFieldFuncControlInfos(this.View.Context, this.View.BillBusinessInfo.GetForm().Id, "1");
            HashSet<string> funcControl = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldFuncControlInfo funcInfo in infoList)
            {
                funcControl.Add(funcInfo.FieldKey);
            }
            string fieldKeys = "";
            // A field qualifies only if it passes all three tests: its FunControl has the
            // FUNCONTROL_BULK_EDIT bit, its layout appearance is absent or has bit 128 set in
            // Visible, and its key is not in the function-control set.
            foreach (Field field in meta.BusinessInfo.GetFieldList())
            {
                if ((field.FunControl & Field.FUNCONTROL_BULK_EDIT) != Field.FUNCONTROL_BULK_EDIT)
                {
                    continue;
                }

                Appearance app = meta.GetLayoutInfo().GetAppearance(field.Key);
                if (app != null && (app.Visible & 128) != 128)
                {
                    continue;
                }

                if (funcControl.Contains(field.Key))
                {
                    continue;
                }
                else
                {
                    // Each qualifying field appends its PropertyName and a comma, so two fields
                    // give "Name,Remark,". The string is only tested for emptiness below.
                    fieldKeys += field.PropertyName + ",";
                }
            }
            if (fieldKeys == "")
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有允许批量修改的字段！", "002012030003262", SubSystemType.BASE));
                return false;
            }
            else
            {
                BillShowParameter showParameter = new BillShowParameter();
                showParameter.FormId = "BD_BulkEdit";
                View.ShowForm(showParameter);

                //下面语句保持不变，验证和操作确认在该方法内执行，不要改变
                return base.Execute();
            }
        }

        /// <summary>
        /// Builds a failed, normal-type result for one row, with a no-permission message that names
        /// the row's Number and sets PKValue to the row's primary key.
        /// </summary>
        private OperateResult ResultWriteText(Kingdee.BOS.Core.List.ListSelectedRow selectRow)
        {
            OperateResult result = new OperateResult();
            result.Name = string.Format(ResManager.LoadKDString("批改：{0}", "002014030012907", SubSystemType.BASE), selectRow.Number);
            result.Message = string.Format(ResManager.LoadKDString("您没有权限对编号为【{0}】的单据进行批改", "002012030003256", SubSystemType.BASE), selectRow.Number);
            result.PKValue = selectRow.PrimaryKeyValue;
            result.MessageType = MessageType.Normal;
            result.SuccessStatus = false;
            return result;
        }
    }
}
