/*
 * Part of the batch maintenance plug-in for plan orders: it prepares the form when it opens and
 * reads the user's plan order parameters. When the opener passes selected list rows, those rows
 * become plan order items that are bound into the FBatchEntity grid and renumbered in selection
 * order. Without selected rows, the filter is shown unless a direct scheme is found. Plan order
 * and supply manager metadata are loaded on first access and cached in fields for later calls.
 */
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护插件
    /// </summary>
    [Description("计划订单批量维护插件")]
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        private FormBusinessService planWorkCalendarCalcService;

        private FormBusinessService planWorkCalendarCalcServiceSingleOrg;

        private List<Field> listField;

        private FormBusinessService firmWorkCalendarCalcService;

        private List<SimpleBillType> prdBillTypes;

        private List<SimpleBillType> subBillTypes;

        private string purBillType;

        private bool unitIdChanged = false;

        private FormMetadata _planOrderBillMeta;

        private DynamicObject poSetting;

        private IOperationResult result;

        private FormMetadata _supplyManagerMeta;

        private FilterParameter filterParam;

        /// <summary>
        /// 单据状态字段标识
        /// </summary>
        protected override string BillStatusFieldKey => "FDocumentStatus";

        /// <summary>
        /// 计划订单动态窗体元数据
        /// </summary>
        protected FormMetadata PlanOrderBillMetaData
        {
            get
            {
                // Loaded once per plug-in instance. If the load yields no FormMetadata, the
                // as-cast leaves null and the next access tries again.
                if (_planOrderBillMeta == null)
                {
                    _planOrderBillMeta = MetaDataServiceHelper.Load(View.Context, "PLN_PLANORDER", true) as FormMetadata;
                }
                return _planOrderBillMeta;
            }
        }

        /// <summary>
        /// 供应管理单元动态表单元数据
        /// </summary>
        protected FormMetadata SupplyManagerMeta
        {
            get
            {
                if (_supplyManagerMeta == null)
                {
                    // Unlike the plan order getter, this uses a direct cast, so a result that is
                    // not FormMetadata throws instead of being left as null.
                    _supplyManagerMeta = (FormMetadata)MetaDataServiceHelper.Load(Context, "PLN_SUPPLYMANAGER", true);
                }
                return _supplyManagerMeta;
            }
        }

        private long CurrShowRptBillId { get; set; }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Dictionary<string, object> customParameters = View.OpenParameter.GetCustomParameters();
            object value;
            if (!customParameters.IsEmpty() && customParameters.TryGetValue("SelectedItems", out value))
            {
                List<ListSelectedRow> list = (value as IEnumerable<ListSelectedRow>).ToList();
                if (list.IsEmpty())
                {
                    // Returning here also skips the parameter loading at the end of OnLoad, so
                    // poSetting stays unset when the selection, or the items built from it, is
                    // empty.
                    return;
                }
                List<DynamicObject> poItems = BuildPoItemsByList(list);
                if (poItems.IsEmpty())
                {
                    return;
                }
                object listColumnSetting;
                if (customParameters.TryGetValue("ListColumnSetting", out listColumnSetting) && !ObjectUtils.IsNullOrEmpty(listColumnSetting))
                {
                    // The opener's column layout replaces the base setting only when it is present
                    // and non-empty.
                    base.ColumnSetting = Convert.ToString(listColumnSetting);
                }
                GetDirectInScheme(true);
                BindItemsToView(poItems);
                Entity entity = View.Model.BillBusinessInfo.GetEntity("FBatchEntity");
                // Each grid row gets a sequence number matching the position of its primary key in
                // poItems. For example, the row whose Id equals the key of poItems[2] gets 3. A
                // row matching no item keeps its sequence, and with duplicate keys the last match
                // wins.
                foreach (DynamicObject item in View.Model.GetEntityDataObject(entity))
                {
                    for (int i = 0; i < poItems.Count; i++)
                    {
                        if (object.Equals(OrmUtils.GetPrimaryKeyValue(poItems[i], true), item["Id"]))
                        {
                            entity.SeqDynamicProperty.SetValue(item, i + 1);
                        }
                    }
                }
            }
            else if (!GetDirectInScheme(false))
            {
                // Reached when the form was opened without selected rows and
                // GetDirectInScheme(false) returns false.
                ShowFilter(true);
            }
            DynamicObject userParaSetting = GetUserParaSetting();
            FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PLN_PlanOrderParam", true) as FormMetadata;
            // Loads the current user's stored plan order parameters, shaped by the
            // PLN_PlanOrderParam metadata.
            poSetting = UserParamterServiceHelper.Load(base.Context, formMetadata.BusinessInfo, base.Context.UserId, "PLN_PLANORDER", "UserParameter");
            // Each user flag can only switch its plan order option on. An option already true in
            // poSetting is never cleared here.
            if (!ObjectUtils.IsNullOrEmpty(userParaSetting) && DynamicObjectUtils.Contains(userParaSetting, "AutoSubmit") && Convert.ToBoolean(userParaSetting["AutoSubmit"]))
            {
                poSetting["FSaveAndSubmit"] = true;
            }
            if (!ObjectUtils.IsNullOrEmpty(userParaSetting) && DynamicObjectUtils.Contains(userParaSetting, "AutoAudit") && Convert.ToBoolean(userParaSetting["AutoAudit"]))
            {
                poSetting["FSubmitAndAudit"] = true;
            }
            if (!ObjectUtils.IsNullOrEmpty(userParaSetting) && DynamicObjectUtils.Contains(userParaSetting, "AutoLaunch") && Convert.ToBoolean(userParaSetting["AutoLaunch"]))
            {
                poSetting["AuditAndRelease"] = true;
            }
        }
    }
}
