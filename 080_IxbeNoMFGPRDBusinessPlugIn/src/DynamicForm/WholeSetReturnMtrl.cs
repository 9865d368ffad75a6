/*
 * Lets the user pick production order entries and then generate production return material
 * documents for them as complete sets. The Pull button checks the production organization and the
 * view permission on production orders. It then opens a production order list filtered by
 * GetMoFilter, appends the chosen entries to the FEntity grid through a service call, and locks
 * the organization and workshop fields. The Create button checks the grid and loads the matching
 * PPBOM rows. It checks add permission for each supply organization and drops rows under strict
 * return-inspection control. Finally it pushes the remaining PRD_PPBOM rows to PRD_ReturnMtrl
 * through the conversion rule PRD_WHOLESETRETURNMTRL and opens what was created. All steps share
 * the form model's data object: organization, workshop, the MoEntity rows and the two support
 * flags.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;


namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 成套退料
    /// </summary>
    [Description("成套退料")]
    public class WholeSetReturnMtrl : AbstractDynamicFormPlugIn
    {
        #region 插件方法

        /// <summary>
        /// 加载界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Fills the organization on load when the current organization qualifies, so the user
            // can pull orders without picking one first.
            this.InitPrdOrgId("FPrdOrgId");
        }

        /// <summary>
        /// 绑定按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Any other toolbar key gets only the base handling.
            switch (e.BarItemKey)
            {
                case "tbPull":
                    {
                        string row = string.Empty;
                        #region 校验组织
                        DynamicObject prdOrgId = this.Model.GetValue<DynamicObject>("FPrdOrgId");
                        // Pulling is refused while no production organization is set; the event is
                        // also cancelled, so nothing further runs for this click.
                        if (prdOrgId.IsNullOrEmpty())
                        {
                            e.Cancel = true;
                            this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG));
                            return;
                        }
                        #endregion

                        this.ShowMoListForm(row);
                        break;
                    }
                case "tbCreate":
                    // The click arguments are passed on so that checks inside CreateReturnMtrl can
                    // cancel the event.
                    this.CreateReturnMtrl(e);
                    break;
                case "tbCancel":
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// F7选择前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadWorkShopID":
                    DynamicObject prdOrgId = this.Model.GetValue<DynamicObject>("FPrdOrgId");
                    // The workshop lookup is cancelled until an organization is entered, the same
                    // rule the Pull button applies.
                    if (prdOrgId.IsNullOrEmpty())
                    {
                        e.Cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG));
                    }
                    break;
            }
        }
        #endregion

        #region 自定义方法

        /// <summary>
        /// 当前组织具有生产职能时，默认为生产组织
        /// </summary>
        /// <param name="fieldKey"></param>
        private void InitPrdOrgId(string fieldKey)
        {
            // The organization is set only when the current organization's function ids include
            // 104; otherwise the field keeps its loaded value.
            if (this.Context.CurrentOrganizationInfo.FunctionIds.Contains(104))
            {
                this.View.Model.SetValue(fieldKey, this.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// 检查生产订单F7选单的权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool auth = true;
            // MFGCommonUtil decides the check for the PRD_MO form and the given permission item.
            // On false a message is shown, and the caller stops before opening the list.
            auth = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");//生产订单的查看权限
            if (!auth)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG));
                auth = false;
            }
            return auth;
        }

        /// <summary>
        /// 生产订单过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetMoFilter()
        {
            // The result is a SQL WHERE fragment built line by line. Each optional clause starts
            // with AND, so it can be appended after the fixed conditions, or replaced by a blank
            // when it does not apply.
            StringBuilder filter = new StringBuilder();
            /* 
               业务含义：
               1）生产类型：普通生产；
               2）单据状态：已审核；
               3）作废状态不等于: B；
               4）运行状态：3、4、5；
               5）订单状态是否暂停=否
             */
            filter.AppendLine(string.Format(@" FPRODUCTTYPE ='{0}' AND FDOCUMENTSTATUS='{1}' AND FCancelStatus != '{2}'  AND FStatus in ('{3}','{4}','{5}') AND FIsSuspend ='0'  "
                , 1
                , "C"
                , "B"
                , 3
                , 4
                , 5)); // 单据状态：已审核

            // A missing organization or workshop converts to 0, and 0 drops that clause. For
            // example, organization 100001 with no workshop adds only " AND FPRDORGID=100001".
            long prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0);
            long workShopId = this.Model.DataObject["HeadWorkShopID_Id"].ConvertTo<long>(0);
            //组织过滤
            filter.AppendLine(prdOrgId == 0
                ? " "
                : string.Format(@" AND FPRDORGID={0}", prdOrgId));
            //车间过滤
            filter.AppendLine(workShopId == 0
                ? " "
                : string.Format(@" AND FWORKSHOPID={0}", workShopId));
            // 生产订单类型过滤
            var billTypes = this.GetBillType();
            // When no bill types come back, the bill type stays unrestricted instead of matching
            // nothing. Ids A and B render as FBILLTYPE IN ('A','B').
            filter.AppendLine(billTypes.IsEmpty()
                ? " "
                : string.Format(@" AND FBILLTYPE IN ('{0}')", string.Join("','", billTypes)));

            // 生产订单分录过滤
            DynamicObjectCollection e = this.Model.DataObject["MoEntity"] as DynamicObjectCollection;
            // Entries already on the grid are excluded, so a second pull cannot add the same entry
            // twice. Grid entries 11 and 12 give NOT IN (11,12).
            if (!e.IsEmpty())
            {
                var selectMoEntryIdList = e.Select(x => x.GetDynamicValue<long>("MoEntryId")).ToList();
                filter.AppendLine(string.Format(@" AND FTreeEntity_FEntryId NOT IN ({0})", string.Join(",", selectMoEntryIdList)));
            }
            return filter.ToString();
        }

        /// <summary>
        /// 绑定选单界面数据
        /// </summary>
        /// <param name="moEntryIdLst"></param>
        private void BindMoEntity(List<long> moEntryIdLst)
        {
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var entityRows = View.Model.GetEntityDataObject(entity);
            // The service returns the rows ready to add. On failure its result is shown, and the
            // grid is left as it was.
            var result = WholeSetReturnMtrlServiceHelper.GetMoOrderInfo(this.Context, moEntryIdLst);
            if (!result.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, result);
                return;
            }

            var datas = (List<DynamicObject>)result.FuncResult;
            // Rows are appended between BeginIniti and EndIniti, and the view is refreshed only
            // after EndIniti.
            this.View.Model.BeginIniti();  //开始初始化
            if (!datas.IsEmpty())
            {
                // New rows are sorted by BillNo, ascending and with null numbers first. They then
                // get sequence numbers that continue after the existing rows: with 3 rows already
                // present, they get 4, 5 and so on.
                int nextSeq = entityRows.Count() + 1;
                var sortedData = datas.OrderBy(o => o.GetDynamicObjectItemValue("BillNo", (string)null)).ToList();
                foreach (var row in sortedData)
                {
                    row.SetDynamicObjectItemValue("Seq", nextSeq++);
                    entityRows.Add(row);
                }
            }
            // Field mapping runs after the new rows are appended, so it also covers them.
            this.LoadMoEntryFieldMaps();
            View.Model.EndIniti(); //结束初始化
            //刷新指定界面实体的数据,传入标识符
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// 加载自定义字段
        /// </summary>
        private void LoadMoEntryFieldMaps()
        {
            // 先取到操作配置
            var operation = this.View.BusinessInfo.GetForm().FormOperations
                .Where(w => w.Operation.EqualsIgnoreCase("ExtMoEntryFieldMaps")).FirstOrDefault();
            // 检查是否有配置字段映射
            if (operation.IsNullOrEmpty())
            {
                // Without an ExtMoEntryFieldMaps operation on the form, no custom fields are
                // loaded.
                return;
            }
            // The option tells the service which form, grid and collection property to fill, and
            // which PRD_MO keys link each row back to its order. It hands over the whole data
            // object.
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PRD_WHOLESETRETURNMTRL";//动态表单标识
            option.EntryKey = "FEntity"; // 单据体标识
            option.EntryProp = "MoEntity"; // 单据体属性名
            option.OperationNumber = "ExtMoEntryFieldMaps"; // 需要执行的操作编码
            option.BillFormId = "PRD_MO"; // 生产订单的动态表单标识
            option.BillInterIdKey = "FID"; // 生产订单的ID标识
            option.BillEntryIdKey = "FMoEntryId";// 生产订单的单据体ID标识
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }


        /// <summary>
        /// 根据生产组织及车间界面锁控
        /// </summary>
        private void LockFieldByHead()
        {
            // After a pull, the organization and workshop are locked. The header then stays at the
            // values that filtered the entries already on the grid.
            this.View.StyleManager.SetEnabled("FPrdOrgId", "locked", false);
            this.View.StyleManager.SetEnabled("FHeadWorkShopID", "locked", false);
        }

        /// <summary>
        /// 显示生产订单选单界面
        /// </summary>
        /// <param name="row"></param>
        private void ShowMoListForm(string row)
        {
            // When the check fails, ValidatePermission has already shown its message, so the list
            // is not opened.
            if (!this.ValidatePermission())
            {
                return;
            }
            ListSelBillShowParameter showParameter = new ListSelBillShowParameter();
            // The list opens with the filter built at this moment, with the newest bill numbers
            // first.
            showParameter.ListFilterParameter = new ListRegularFilterParameter
            {
                Filter = this.GetMoFilter(),
                OrderBy = "FBILLNO DESC "
            };//选单过滤条件设置
            showParameter.FormId = "PRD_MO";//要打开的目标表单标识
            showParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";//查看权限
            showParameter.IsShowApproved = true;//是否显示审核状态查询控件
            showParameter.IsLookUp = true;  //是否是查看操作
                                            //显示表单 IPlugin-当前插件对象 dynamicFormShowParameter-要打开的动态表单的参数源表单
            View.ShowForm(showParameter, (result) =>
            {
                // The callback runs after the list closes. If the view is gone by then, the case
                // is only logged.
                if (this.View != null)
                {
                    // A cancelled list or an empty selection leaves the form unchanged.
                    if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                    {
                        var selectlist = (ListSelectedRowCollection)result.ReturnData;
                        // Entry keys are converted to long, with 0 when conversion fails, and
                        // duplicates are removed. An empty list means orders were chosen without
                        // ticking any of their entries.
                        var selectMoEntryIdList = selectlist.GetEntryPrimaryKeyValues()
                            .Select(s => s.ConvertTo<long>(0)).Distinct().ToList();
                        if (selectMoEntryIdList.IsEmpty())
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！", "015078000036405", SubSystemType.MFG));
                            return;
                        }
                        this.BindMoEntity(selectMoEntryIdList);//绑定选单界面
                        this.LockFieldByHead();//生产组织及车间进行锁控
                    }
                }
                else
                {
                    LoggerWithContext.Error(this.Context, "MFG", ResManager.LoadKDString("成套退料选择生产订单返回后View为null", "0151515153530000021446", SubSystemType.MFG), null);
                }
            }
            );
        }

        /// <summary>
        /// 生成生产退料单
        /// </summary>
        /// <param name="e"></param>
        private void CreateReturnMtrl(BarItemClickEventArgs e)
        {
            var moEntitys = this.View.Model.DataObject["MoEntity"] as DynamicObjectCollection;

            #region 单据体校验
            // With an empty grid, creation is cancelled before any service call.
            if (moEntitys.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("生产订单明细中没有数据！", "0151515153530000016512", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            // Every row needs a non-zero Qty1. The message lists all offending sequence numbers at
            // once, for example "2,5".
            var beQtyEmptyList = moEntitys.Where(w => w.GetDynamicValue<decimal>("Qty1", 0) == 0).ToList();
            if (!beQtyEmptyList.IsEmpty())
            {
                var seqs = beQtyEmptyList.Select(s => s.GetDynamicValue<int>("Seq", 0)).ToArray();
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行，退料套数不能为0！", "0151515153530000021447", SubSystemType.MFG), string.Join(",", seqs)));
                return;
            }
            #endregion

            var moEntryIds = moEntitys.Select(s => s.GetDynamicValue<long>("MoEntryId")).ToList();
            // The flag is read from the property named SopportBackFlush, as stored on the data
            // object.
            var supportBackFlush = this.View.Model.DataObject.GetDynamicValue<bool>("SopportBackFlush");
            var supportReturnMtrl = this.View.Model.DataObject.GetDynamicValue<bool>("SupportReturnMtrl");

            // The PPBOM rows to return come from the service, filtered by the chosen entries and
            // the two flags. When none qualify, creation stops.
            var ppBomInfo = WholeSetReturnMtrlServiceHelper.GetPpBomInfo(this.Context, moEntryIds, supportBackFlush, supportReturnMtrl);
            if (ppBomInfo.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("无符合条件的数据！", "0151515153530000016514", SubSystemType.MFG));
                return;
            }
            #region 退料单权限校验
            var objList = new List<BusinessObject>();
            // One permission object is built per distinct supply organization. A single failing
            // organization blocks the whole creation.
            var ids = ppBomInfo.Select(i => i.GetDynamicValue<long>("FSUPPLYORG")).Distinct().ToList();
            foreach (long id in ids)
            {
                BusinessObject item = new BusinessObject(id)
                {
                    Id = "PRD_ReturnMtrl",
                    SubSystemId = View.Model.SubSytemId,
                };
                objList.Add(item);
            }
            var permResults = PermissionServiceHelper.FuncPermissionAuth(View.Context, objList, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (permResults.Select(i => i.Passed).Contains(false))
            {
                e.Cancel = true;
                View.ShowErrMessage(String.Format(ResManager.LoadKDString("用户“{0}”没有生产退料单的新增权限", "0151515153530030041581", SubSystemType.MFG), this.Context.UserName));
                return ;
            }
            #endregion
            
            #region 是否开启生产退料请检且为严控
            // The PPBOM rows are grouped by FCHECKRETURNMTRL, and each row becomes an (entry id,
            // supply organization) pair. Only the pairs with key 1 are candidates for strict
            // control.
            var controlByQC = ppBomInfo.GroupBy(i => i.GetDynamicValue<int>("FCHECKRETURNMTRL")).ToDictionary(i => i.Key, v => v.Select(s => new Tuple<long, long>(s.GetDynamicValue<long>("FENTRYID"), s.GetDynamicValue<long>("FSUPPLYORG"))));
            var controlOrg = controlByQC.Where(i => i.Key == 1).SelectMany(i => i.Value.Select(s => s.Item2)).Distinct().ToList();
            // IsControlReturnMtrl is read only for the supply organizations of key-1 rows. The
            // organizations whose value converts to true are treated as strict.
            var parameter = SystemParameterServiceHelper.GetParamter(this.Context, controlOrg , 0, "MFG_ProducutonParameter", "IsControlReturnMtrl");
            var controlOrgs = parameter.Where(i => i.Value.ConvertTo<bool>(false)).Select(i => i.Key);
            if (!controlOrgs.IsEmpty())
            {
                // Rows in the key-1 group whose supply organization is strict are removed.
                // Example: entry 501 under organization 100 with flag 1 is dropped when
                // organization 100 is strict, while entry 502 under the same organization with
                // flag 0 stays.
                var ele = controlByQC.Where(i => i.Key == 1).FirstOrDefault().Value;
                var fid = ele.Where(w => controlOrgs.Contains(w.Item2));
                var entryIds = fid.Select(s => s.Item1);
                ppBomInfo = ppBomInfo.Where(i => !entryIds.Contains(i.GetDynamicValue<long>("FENTRYID"))).ToList();
            }
            // When every row was removed by strict control, creation is cancelled with the
            // inspection message.
            if (ppBomInfo.IsEmpty())
            {
                e.Cancel = true;
                this.View.ShowErrMessage(String.Format(ResManager.LoadKDString("生产用料清单分录供应组织下启用生产退料检验严格控制从生产退料请检单下推退料单，不能通过成套退料生成退料单", "0151515153530000021449", SubSystemType.MFG), this.Context.UserName));
                return;
            }
            #endregion

            List<ListSelectedRow> selectedRows = new List<ListSelectedRow>();
            // Each remaining PPBOM row becomes a selected row, keyed by FID and FENTRYID, with a
            // 1-based row index. The selection mimics picking the rows from a PRD_PPBOM list.
            for (int i = 0; i < ppBomInfo.Count(); i++)
            {
                var priamryKeyValue = Convert.ToString(ppBomInfo[i].GetDynamicValue<long>("FID"));
                var attachPrimaryKeyValue = ppBomInfo[i].GetDynamicValue<string>("FBILLNO");
                var item = new ListSelectedRow(priamryKeyValue, ppBomInfo[i].GetDynamicValue<long>("FENTRYID").ToString(), i + 1, "PRD_PPBOM");
                item.BillNo = attachPrimaryKeyValue;
                item.EntryEntityKey = "FEntity";
                selectedRows.Add(item);
            }
            // Only the rule with id PRD_WHOLESETRETURNMTRL is used. If it is missing, the method
            // ends without pushing or showing anything.
            var convertInfos = ConvertServiceHelper.GetConvertRules(this.Context, "PRD_PPBOM", "PRD_ReturnMtrl");
            try
            {
                var rule = convertInfos.Where(w => w.Id.Equals("PRD_WHOLESETRETURNMTRL")).FirstOrDefault();
                if (rule != null && !selectedRows.IsEmpty())
                {
                    PushArgs pushArgs = new PushArgs(rule, selectedRows.ToArray());
                    // The target bill type is fixed to the given id.
                    pushArgs.TargetBillTypeId = "c4e4cef46c844a2bb2a7faf0cf6dc2cb";
                    OperateOption creatOption = OperateOption.Create();
                    // The grid rows, the PPBOM rows and both flags travel with the push options,
                    // so the conversion can use the set quantities and flags chosen on this form.
                    creatOption.SetVariableValue("ValidatePermission", true);
                    creatOption.SetVariableValue("MoEntityData", moEntitys.ToList()); // 组装好数据传回组装组件
                    creatOption.SetVariableValue("PPBomInfo", ppBomInfo.ToList()); // 组装好数据传回组装组件
                    creatOption.SetVariableValue("SupportBackFlush", supportBackFlush); //产出倒冲
                    creatOption.SetVariableValue("SupportReturnMtrl", supportReturnMtrl); //支持退料标识
                    creatOption.SetVariableValue("NeedFillLot", true); //自动带出批次
                    var operationResult = ConvertServiceHelper.Push(this.Context, pushArgs, creatOption);
                    // The created data entities are collected and handed to ShowResult for
                    // display.
                    var objs = operationResult.TargetDataEntities.Select(p => p.DataEntity).ToArray().ToList();
                    ShowResult(objs, "PRD_ReturnMtrl");
                }
            }
            catch (KDExceptionValidate ex)
            {
                // Only KDExceptionValidate is caught here; its message and validation text are
                // shown to the user.
                this.View.ShowErrMessage(ex.Message, ex.ValidateString);
            }
        }


        #region 获取单据类型
        /// <summary>
        /// 获取未启用工序领料的生产订单单据类型
        /// </summary>
        /// <returns></returns>
        private List<string> GetBillType()
        {
            List<string> billTypeIds = new List<string>();
            // The PRD_MO bill types are loaded with their parameter settings. Only the types whose
            // IsOperPickMtrl is false are returned.
            var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "IsOperPickMtrl", "", "MoBillTypeParaSetting");
            if (!billTypes.IsEmpty())
            {
                return billTypes.Where(i => !i.BillTypePara.GetDynamicValue<bool>("IsOperPickMtrl")).Select(i => i.Id).ToList();
            }
            return billTypeIds;
        }
        #endregion

        #region 下推
        /// <summary>
        /// 下推成功后弹出生成的单据界面
        /// </summary>
        /// <param name="objs">下推生成的单据集合</param>
        /// <param name="targetFormId">目标单据标识</param>
        private void ShowResult(List<DynamicObject> objs, string targetFormId)
        {
            BillShowParameter showParam = new BillShowParameter();
            showParam.ParentPageId = View.PageId;

            // One created document opens directly in add-new mode from the session key
            // ConverOneResult. Several open in BOS_ConvertResultForm from the session key
            // ConvertResults, and none opens nothing.
            if (objs.Count == 1)
            {
                showParam.Status = OperationStatus.ADDNEW;
                string key = "_ConvertSessionKey";
                string value = "ConverOneResult";
                showParam.CustomParams.Add(key, value);
                View.Session[value] = objs[0];
                showParam.FormId = targetFormId;
            }
            else if (objs.Count > 1)
            {
                showParam.FormId = "BOS_ConvertResultForm";
                string key = "ConvertResults";
                View.Session[key] = objs.ToArray();
                showParam.CustomParams.Add("_ConvertResultFormId", targetFormId);
            }
            else
            {
                return;
            }

            // A user token equal to bosidetest, compared case-insensitively, opens the form with
            // the default show type. Any other token opens it in a new main tab.
            if (View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
            {
                showParam.OpenStyle.ShowType = ShowType.Default;
            }
            else
            {
                showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }

            this.View.ShowForm(showParam);
        }
        #endregion

        #endregion
    }
}
