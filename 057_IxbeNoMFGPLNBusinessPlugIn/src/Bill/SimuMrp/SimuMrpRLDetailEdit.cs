/*
 * Backs a dynamic form that shows reservation link detail rows for a planning simulation. When the
 * opener passes a data object, that object becomes the form's data. Clicking the bill number cell
 * of a row opens that row's source bill after a view-permission check. CreateNewData runs first
 * and decides which rows exist; EntryButtonCellClick then reads those rows by index and hands the
 * form id and key to ShowFormBill.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    /// <summary>
    /// 计划模拟预留明细-表单插件
    /// </summary>
    [Description("计划模拟预留明细-表单插件")]
    public class SimuMrpRLDetailEdit : AbstractMFGDynamicFormPlugIn
    {              
        /// <summary>
        /// 创建新单据数据事件
        /// </summary>        
        /// <param name="e"></param>
        public override void CreateNewData(BizDataEventArgs e)
        {
            base.CreateNewData(e);
            //将计划模拟拆分参数，传到动态表单
            DynamicObject parameterDynamicObject = this.View.OpenParameter.GetCustomParameter("SMRLDetailBizDataObject", true) as DynamicObject;
            if (!ObjectUtils.IsNullOrEmpty(parameterDynamicObject))
            {
                e.BizDataObject = parameterDynamicObject;
                // Status is set to EDIT only in the branch where the caller's object replaced the
                // form data.
                this.View.OpenParameter.Status = OperationStatus.EDIT;
            }
        }

        /// <summary>
        /// 单击单据体按钮单元时发生。
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            String fromid = String.Empty;
            String pkValue = String.Empty;
            //处理动态表单扩展BOS层查看动态表单弹窗显示
            if (StringUtils.EqualsIgnoreCase(e.EntryKey, "FReserveLinkDetail"))
            {
                Entity entity = this.View.BusinessInfo.GetEntity("FReserveLinkDetail");
                DynamicObjectCollection rlDetailDynamicObjectCollection = this.View.Model.GetEntityDataObject(entity);

                //参数校验
                if (e.Row < 0 || ListUtils.IsEmpty(rlDetailDynamicObjectCollection) || rlDetailDynamicObjectCollection.Count <= e.Row)
                {
                    return;
                }
                DynamicObject rlDetailDataEntity = rlDetailDynamicObjectCollection[e.Row];
                switch (e.FieldKey.ToUpperInvariant())
                {
                    case "FDBILLNO":
                        {                            
                            // The row's DObjectTypeId_Id gives the form id of the bill to open and
                            // DBillId gives its primary key; both are read as strings.
                            fromid = rlDetailDataEntity.GetDynamicValue<string>("DObjectTypeId_Id");
                            pkValue = rlDetailDataEntity.GetDynamicValue<string>("DBillId");
                            ShowFormBill(fromid,pkValue);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Opens one bill by form id and primary key as a child of this view. A blank id, a blank
        /// key or a key of "0" returns silently. With isPermission left true, the user's function
        /// permission on that form is checked first, and a warning is shown instead of the bill on
        /// failure. action, if given, is passed to ShowForm as the callback for the opened form's
        /// result.
        /// </summary>
        protected void ShowFormBill(string formId,string pkValue,bool isPermission=true,Action<FormResult> action = null)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue) ||
                StringUtils.EqualsIgnoreCase(pkValue, "0"))
            {
                return;
            }
            if (isPermission)
            {
                PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject
                {
                    Id = formId
                }, "6e44119a58cb4a8e86f6c385e14a17ad");

                if (!permissionAuthResult.Passed)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", SubSystemType.MFG, new object[0]));
                    return;
                }
            }
            BillShowParameter billShow = new BillShowParameter();
            billShow.FormId = formId;
            billShow.OpenStyle.ShowType = ShowType.Default;
            // The bill opens in EDIT status with the default show type, and this page is its
            // parent.
            billShow.Status = OperationStatus.EDIT;
            billShow.ParentPageId = this.View.PageId;
            billShow.PKey = pkValue.ToString();
            this.View.ShowForm(billShow, action);
        }  
    }
}
