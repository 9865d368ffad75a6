/*
 * Drives the edit form of the forecast write-off scheme. Opening is refused unless the
 * multi-organization write-off system parameter is on. On load, non-ATO schemes in status Z or A
 * get default source bill types and a default forecast bill type. Ticking the ATO flag clears both
 * fields, and unticking restores the defaults. After binding, the two combo fields are filled from
 * audited, non-forbidden bill types. In single-organization contexts the organization fields are
 * fixed and the relation entry's toolbar is disabled. The order source organization picker offers
 * only permitted organizations not yet paired with the row's forecast organization.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using static Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 预测冲销方案基础插件
    /// </summary>
    [Description("预测冲销方案基础插件")]
    public class WriteOffSchemeEdit: AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Comma-joined default bill type ids of the sales order and the requirement order. It is
        /// filled only when the form loads with an empty FSrcBillType and both defaults exist, and
        /// otherwise stays empty. OnLoad and DataChanged write it back into FSrcBillType.
        /// </summary>
        private string strSrcBillTypeIDs = string.Empty;

        /// <summary>
        /// Bill type id and name columns read by both combo loaders, so it must be built before
        /// AfterBindData calls them.
        /// </summary>
        List<SelectorItemInfo> selFields = null;

public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            selFields = new List<SelectorItemInfo>
            {
                new SelectorItemInfo("FBillTypeId"),
                new SelectorItemInfo("FName")
            };

            // Defaults are looked up only when the source bill type is still empty.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FSrcBillType")))
            {
                string salBillType = PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "SAL_SaleOrder");
                string reqBillType = PLNCommonServiceHelper.GetDefaultBillTypeID(this.Context, "PLN_REQUIREMENTORDER");
                // If either default is missing, strSrcBillTypeIDs stays empty and the field is
                // later set to an empty id list.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(salBillType) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(reqBillType))
                {
                    strSrcBillTypeIDs = salBillType + "," + reqBillType;
                }
            }

            // 初始默认值
            if (Convert.ToString(this.View.Model.GetValue("FDocumentStatus")).Equals("Z") || Convert.ToString(this.View.Model.GetValue("FDocumentStatus")).Equals("A"))
            {
                // ATO schemes keep both bill type fields empty, the same rule DataChanged applies.
                if (!Convert.ToBoolean(this.View.Model.GetValue("FIsATOScheme")))
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FSrcBillType")))
                    {
                        this.View.Model.SetItemValueByID("FSrcBillType", strSrcBillTypeIDs, 0);
                    }

                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FForecastBillType")))
                    {
                        // The same fixed forecast bill type id is restored when the ATO flag is
                        // cleared.
                        this.View.Model.SetItemValueByID("FForecastBillType", "123ab4b2e10943ea8fe52dc771a727f9", 0);
                    }
                }
            }

        }

        /// <summary>
        /// 打开表单之前校验是否启用多组织冲销
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Reads the system parameter for organization 0; a false or missing value cancels
            // opening with the message below.
            bool IsEnableCover = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile(e.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));

            // 如果没有勾选启用多组织冲销，则不允许使用
            if (!IsEnableCover)
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG);
            }

        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 标准版锁定关闭按订单变更重算
            if (this.Context.IsStandardEdition())
            {
                // In the standard edition the field is locked.
                FormUtils.StdLockField(this.View, "FIsCloseRoCalc");
            }

            // 单组织不允许操作供应组织
            SingleOrgControl();

            // 自定义设置预测冲销方案源单类型下拉的数据范围
            SetSrcComboItems();

            // 自定义设置预测类型下拉的数据范围
            SetForecastComboItems();

        }

        /// <summary>
        /// 启用ATO方案勾选时，清空订单冲销方案的源单类型
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // 启用ATO方案勾选时，清空订单冲销方案的源单类型
            if (StringUtils.EqualsIgnoreCase(e.Key, "FIsATOScheme"))
            {
                var isATO = Convert.ToBoolean(e.NewValue);
                if (isATO)
                {
                    this.View.Model.SetValue("FSrcBillType", null);
                    this.View.Model.SetValue("FForecastBillType", null);
                }
                else
                {
                    this.View.Model.SetItemValueByID("FSrcBillType", strSrcBillTypeIDs, 0);
                    this.View.Model.SetItemValueByID("FForecastBillType", "123ab4b2e10943ea8fe52dc771a727f9", 0);
                }

            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // 根据预测组织，去重写预测源组织的过滤条件
            if (string.Equals(e.FieldKey, "FOrderSrcOrgId"))
            {
                // The forecast organization is read from the same entry row as the picker, because
                // the filter depends on the pair.
                long forecastOrgId = this.View.Model.GetValue<long>("FForecastSrcOrgId", e.Row);
                // UI caching is off so the filter is rebuilt each time the rows change.
                e.EnableUICache = false;
                this.GetOrderSrcOrgFilter4F7(e, forecastOrgId);
            }
        }

        /// <summary>
        /// 预测源组织&计划订单源组织，生成的组合不能重复&带了方案ID时，需要过滤掉已维护过的预测源组织-订单源组织
        /// </summary>
        /// <param name="e"></param>
        private void GetOrderSrcOrgFilter4F7(BeforeF7SelectEventArgs e, long forecastOrgId)
        {
            // Only a list-style picker is filtered; other parameter types pass through unchanged.
            List<long> orgIds = this.GetOrderSrcOrgIds(forecastOrgId);
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter f7showform = e.DynamicFormShowParameter as ListShowParameter;
                // 必须要给它重写远程表，不写会保留基类的【供应组织在isolationorgview】 语句，无法执行
                f7showform.ExtJoinTables = new List<ExtJoinTableDescription>();
                f7showform.SqlParams = new List<Kingdee.BOS.SqlParam>();
                if (orgIds.Count() > 0)
                {
                    f7showform.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        FieldName = "FID",
                        ScourceKey = "FORGID",
                        JoinOption = JoinOption.INNER_JOIN,
                        TableNameAs = "Tmp",
                    });
                    var param = new SqlParam("@FID", Kingdee.BOS.KDDbType.Udt, orgIds.Distinct().ToArray());
                    f7showform.SqlParams.Add(param);
                }
                else
                {
                    // With no organization left, the filter matches nothing and the picker shows
                    // an empty list.
                    f7showform.ListFilterParameter.Filter = " 1 = 0 ";
                }
            }
        }

        /// <summary>
        /// 获取有权限的订单源组织Id，排除当前预测源组织下已录入的订单源组织
        /// </summary>
        /// <returns></returns>
        private List<long> GetOrderSrcOrgIds(long forecastOrgId)
        {
            // Starts from the organizations where the user holds the given permission on the
            // write-off scheme object.
            var orgIds = PermissionServiceHelper.GetPermissionOrg(this.Context,
                new BusinessObject { Id = "REQ_WRITEOFFSCHEME" },
                "6e44119a58cb4a8e86f6c385e14a17ad");

            Entity entityobj = this.View.BillBusinessInfo.GetEntity("FWriteOffRelationEntity");

            DynamicObjectCollection entityDataObjectCollection = this.View.Model.GetEntityDataObject(entityobj);

            List<long> hasIn = new List<long>();
            if (entityDataObjectCollection != null && entityDataObjectCollection.Count > 0)
            {
                // Collects order source organizations already paired with this forecast
                // organization on any entry row. Example: permitted {1,2,3} and rows (10,2),(11,3)
                // give {1,3} for forecast organization 10.
                hasIn = (from c in entityDataObjectCollection where Convert.ToInt64(c["ForecastSrcOrgId_Id"]) == forecastOrgId select Convert.ToInt64(c["OrderSrcOrgId_Id"])).ToList();
            }
            //// 排除已录入
            var needInf = (from f in orgIds where !hasIn.Contains(f) select f).Distinct().ToList();

            return needInf;
        }

        /// <summary>
        /// 单组织类型客户控制
        /// </summary>
        private void SingleOrgControl()
        {
            // In a single-organization context both organization fields take the current
            // organization, and every toolbar item of the relation entry is disabled so rows can't
            // be added or removed.
            if (!this.Context.IsMultiOrg)
            {
                this.View.Model.SetValue("FForecastSrcOrgId", this.Context.CurrentOrganizationInfo.ID);
                this.View.Model.SetValue("FOrderSrcOrgId", this.Context.CurrentOrganizationInfo.ID);

                var secOrgInfo = this.View.LayoutInfo.GetEntryEntityAppearance("FWriteOffRelationEntity");
                foreach (KeyValuePair<string, BarItem> pair in secOrgInfo.Menu.GetAllBarItems())
                {
                    pair.Value.Enabled = 0;
                }
            }
        }

        private void SetSrcComboItems()
        {
            // 自定义设置预测冲销方案源单类型下拉的数据范围为：销售订单+需求申请单，且已审核、未禁用
            string filter = $"(fbillformid = 'SAL_SaleOrder' OR fbillformid = 'PLN_REQUIREMENTORDER') AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
            // Returns bill types of the sales order and requirement order that are audited ("C")
            // and not forbidden ("A"); each becomes a combo item with its id as value and its
            // localized name as caption.
            List<DynamicObject> resultList = MFGServiceHelper.GetBaseBillInfo(this.Context, "BOS_BillType", selFields, filter, "");
            List<EnumItem> listtype = new List<EnumItem>();
            listtype = new List<EnumItem>();
            EnumItem eitem;
            foreach (DynamicObject t in resultList)
            {
                eitem = new EnumItem();
                eitem.Value = t.GetDynamicValue<string>("Id");
                eitem.Caption = t.GetDynamicValue<LocaleValue>("Name");
                listtype.Add(eitem);
            }
            this.View.GetFieldEditor<ComboFieldEditor>("FSrcBillType", 0).SetComboItems(listtype);
        }

        private void SetForecastComboItems()
        {
            List<EnumItem> listtype = new List<EnumItem>();
            listtype = new List<EnumItem>();
            EnumItem eitem;

            string filter = "fbillformid = 'PLN_FORECAST' AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ";
            List<DynamicObject> resultList = MFGServiceHelper.GetBaseBillInfo(this.Context, "BOS_BillType", selFields, filter, "");

            // Bill types returned by this lookup are dropped from the forecast list; Find yields
            // null for an id not in the list, and removing null changes nothing.
            List<Kingdee.BOS.BusinessEntity.BillType.SimpleBillType> billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PLN_FORECAST", "MfgPolicyId", "0", "PLN_ForecastBillTypeParam");
            billTypes.ForEach(billType =>
            {
                resultList.Remove(resultList.Find(o => o.GetDynamicValue<string>("Id") == billType.Id));
            });
            foreach (DynamicObject t in resultList)
            {
                eitem = new EnumItem();
                eitem.Value = t.GetDynamicValue<string>("Id");
                eitem.Caption = t.GetDynamicValue<LocaleValue>("Name");
                listtype.Add(eitem);
            }
            // The remaining forecast bill types replace the combo items of FForecastBillType.
            this.View.GetFieldEditor<ComboFieldEditor>("FForecastBillType", 0).SetComboItems(listtype);
        }
    }
}
