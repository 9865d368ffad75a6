/*
 * Maintains automatic match-field configurations. Each configuration has a header with a match
 * type and six display flags, plus one grid row per bill form of that type naming the bill field
 * to match on. A list of saved configurations is also shown. BeforeBindData loads the saved list.
 * Picking a match type rebuilds the grid from matchType_Bill_Dic, and the F7 on a row's field name
 * opens a chooser whose answer fills that row's key, type, location and length. Clicking a saved
 * record loads it into the form through SetEntityDatas and sets isUpdate. From there, save runs
 * ConFigCheck before the service call, and the remove toolbar cancels the record. These steps
 * share checkConfigObj, isUpdate, FMatchFieldId, rows and three caches, so their order matters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// All state below lives per form instance and is shared across event handlers, so each handler
    /// depends on what earlier clicks left in checkConfigObj, isUpdate, FMatchFieldId and rows.
    /// </summary>
    [Description("核销字段自动化配置")]
    public class MatchConfigAutoBillEdit : AbstractBillPlugIn
    {
        // 特殊
        private string fSpecialFromId = "";

        // 核销
        private string fWriteOffFromId = "";

        //往来特殊
        private string fInnerFromId = "";

        // 核销记录
        private string fMatchLogFromId = "";

        // 携带核销匹配
        private string fMatchBillFromId = "";

        // 核销方案
        private string fMatchSchemeFromId = "";

        /// <summary>
        /// Starts as "6" and is overwritten by SetFromId for the current match type. ShowParam
        /// passes it to each form it opens, so SetFromId must run before ShowParam.
        /// </summary>
        private string SubSystemId = "6";

        // 核销字段ID
        private int FMatchFieldId;

        /// <summary>
        /// 处理动态F7界面
        /// </summary>
        private Dictionary<string, Action<BeforeF7SelectEventArgs>> _dctBeforeF7Select;

        // 缓存已经加载的Meta数据
        private readonly Dictionary<string, FormMetadata> _dcFormId_Meta = new Dictionary<string, FormMetadata>();

        // 单据字段
        private readonly string FFIELDKEY = "FFieldName";

        // 自动化单据分录表
        private readonly string fentryOrmKey = "AutoMatchConfigEntry";

        // 已带出核销字段的行
        private List<int> rows = new List<int>();

        /// <summary>
        /// Becomes true only at the end of SetEntityDatas, after a saved record has been loaded.
        /// Any FMatchType change resets it to false. While true, save passes the loaded record
        /// instead of a copy of the model, ConFigCheck runs the concurrency check, and the modify
        /// and remove toolbar items are allowed to proceed.
        /// </summary>
        private bool isUpdate;

        //自动化配置主表
        private DynamicObject checkConfigObj;

        // 记录列表
        private DynamicObjectCollection configAutoRecords;

        // 核销字段表单标识
        private readonly string FAutoMatchConfigEntry = "FAutoMatchConfigEntry";

        // 核销字段类型
        private readonly Dictionary<string, int> fieldString_Dic = new Dictionary<string, int>();

        /// <summary>
        /// Maps a bill form id to the entry entity key handed to the field chooser. AR_receivable
        /// and AP_Payable take part in several match types with different entries, so their keys
        /// carry the type as a suffix: under type 2, AP_Payable becomes "AP_Payable2" and maps to
        /// "FEntityDetail". Forms with no key here open the chooser with no EntryEntity parameter.
        /// </summary>
        private readonly Dictionary<string, string> bill_Entity_Dic = new Dictionary<string, string>();

        // 已加载的配置缓存
        private readonly Dictionary<long, DynamicObject> dicConfigFid_obj = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// The outer key is the match type code as text ("1" to "4"). The inner map pairs each
        /// row's FNumber value with the bill form id for that row. SetEntityData creates one grid
        /// row per inner entry. There is no "0" entry, which is why DataChanged skips the lookup
        /// when the type is "0".
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> matchType_Bill_Dic =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MatchConfigAutoBillEdit()
        {
            // Only FFieldName has a custom F7 handler. BeforeF7Select leaves every other field to
            // the platform's default lookup.
            _dctBeforeF7Select = new Dictionary<string, Action<BeforeF7SelectEventArgs>>();
            _dctBeforeF7Select.Add(FFIELDKEY, QuotePropertyField);

            // 初始化单据配置
            matchType_Bill_Dic.Add("3", new Dictionary<string, string>());
            // Type 3 lists eleven bill forms. The "YSSK_" prefixed values become FNumber and the
            // form ids become FBILLID of each row.
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_YSD", "AR_receivable");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_YFD", "AP_Payable");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_QTYSD", "AR_OtherRecAble");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_QTYFD", "AP_OtherPayable");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_YSQLD", "AR_InnerRecClear");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_SKD", "AR_RECEIVEBILL");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_SKTKD", "AR_REFUNDBILL");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_YSHXD", "AR_Match");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_YSSKHXJL", "AR_MatchRecord");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_HZSHD", "AR_BADDEBTRECOVEY");
            matchType_Bill_Dic["3"].AddWithoutExists("YSSK_HZSSD", "AR_BADDebtLoss");

            matchType_Bill_Dic.Add("1", new Dictionary<string, string>());
            // Type 1 lists nine bill forms, including the AP_Match and AP_MatchRecord forms that
            // the save rules in ConFigCheck look for.
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_YFD", "AP_Payable");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_YSD", "AR_receivable");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_QTYFD", "AP_OtherPayable");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_QTYSD", "AR_OtherRecAble");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_YFQLD", "AP_InnerPayClear");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_FKD", "AP_PAYBILL");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_FKTKD", "AP_REFUNDBILL");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_YFHXD", "AP_Match");
            matchType_Bill_Dic["1"].AddWithoutExists("YFFK_YFFKHXJL", "AP_MatchRecord");

            matchType_Bill_Dic.Add("4", new Dictionary<string, string>());
            // Type 4 lists six forms: AR_receivable, four invoice forms and AR_BillingMatchRecord.
            // checkMustInput and the match-log rule check these ids.
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_YSD", "AR_receivable");
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_XSFP", "IV_SALESOC");
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_XSZZSFP", "IV_SALESIC");
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_FYFP", "IV_SALEEXINV");
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_FYZZSFP", "IV_SALEEXVATIN");
            matchType_Bill_Dic["4"].AddWithoutExists("YSKP_YSKPHXJL", "AR_BillingMatchRecord");

            matchType_Bill_Dic.Add("2", new Dictionary<string, string>());
            // Type 2 mirrors type 4 on the payable side, also with six forms.
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_YFD", "AP_Payable");
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_CGFP", "IV_PURCHASEOC");
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_CGZZSFP", "IV_PURCHASEIC");
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_FYFP", "IV_PUREXPINV");
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_FYZZSFP", "IV_PUREXVATIN");
            matchType_Bill_Dic["2"].AddWithoutExists("YFKP_YFKPHXJL", "AP_BillingMatchRecord");

            // Plain Add is used here, so listing a key twice would throw when the plug-in is
            // constructed.
            bill_Entity_Dic.Add("AR_BADDebtLoss", "FEntity");
            bill_Entity_Dic.Add("AR_BADDEBTRECOVEY", "FEntity");
            bill_Entity_Dic.Add("AP_Payable3", "FEntityPlan");
            bill_Entity_Dic.Add("AR_receivable3", "FEntityPlan");
            bill_Entity_Dic.Add("AR_receivable4", "FEntityDetail");
            bill_Entity_Dic.Add("AR_OtherRecAble", "FEntity");
            bill_Entity_Dic.Add("AR_RECEIVEBILL", "FRECEIVEBILLENTRY");
            bill_Entity_Dic.Add("AR_REFUNDBILL", "FREFUNDBILLENTRY");
            bill_Entity_Dic.Add("AR_receivable1", "FEntityPlan");
            bill_Entity_Dic.Add("AP_Payable1", "FEntityPlan");
            bill_Entity_Dic.Add("AP_Payable2", "FEntityDetail");
            bill_Entity_Dic.Add("AP_OtherPayable", "FEntity");
            bill_Entity_Dic.Add("AP_PAYBILL", "FPAYBILLENTRY");
            bill_Entity_Dic.Add("AP_REFUNDBILL", "FREFUNDBILLENTRY");
            bill_Entity_Dic.Add("IV_SALESOC", "FSALESICENTRY");
            bill_Entity_Dic.Add("IV_SALESIC", "FSALESICENTRY");
            bill_Entity_Dic.Add("IV_SALEEXINV", "FSALEEXINVENTRY");
            bill_Entity_Dic.Add("IV_SALEEXVATIN", "FSALEEXINVENTRY");
            bill_Entity_Dic.Add("IV_PURCHASEOC", "FPURCHASEICENTRY");
            bill_Entity_Dic.Add("IV_PURCHASEIC", "FPURCHASEICENTRY");
            bill_Entity_Dic.Add("IV_PUREXPINV", "FPUREXPINVENTRY");
            bill_Entity_Dic.Add("IV_PUREXVATIN", "FPUREXPINVENTRY");

            // 核销字段类型
            fieldString_Dic.Add(ResManager.LoadKDString("整数", "0032904000026216", SubSystemType.FI), 1);
            // Keys are the same localized labels GetFieldTypeName returns, so ConFigCheck can turn
            // the FFieldType text stored on a row back into a code from 1 to 6 and compare it with
            // the linked match field's stored type.
            fieldString_Dic.Add(ResManager.LoadKDString("字符", "0032904000026215", SubSystemType.FI), 2);
            fieldString_Dic.Add(ResManager.LoadKDString("日期", "0032904000026218", SubSystemType.FI), 3);
            fieldString_Dic.Add(ResManager.LoadKDString("布尔", "0032904000023832", SubSystemType.FI), 4);
            fieldString_Dic.Add(ResManager.LoadKDString("数字", "0032904000026217", SubSystemType.FI), 5);
            fieldString_Dic.Add(ResManager.LoadKDString("日期时间", "0037074000026229", SubSystemType.FI), 6);
        }

        /// <summary>
        /// The saved-configuration list is queried and filled before the form binds its data, so it
        /// is visible as soon as the form opens.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            // 获取记录列表
            GetAutoRecords();
        }

        /// <summary>
        /// With no record selected the form starts in entry mode: the button panel is shown and the
        /// success panel is hidden.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            // 没有选中查看记录时，保存等按钮显示
            View.GetControl("FPanelbtn").Visible = true;
            View.GetControl("FPanelSuccess").Visible = false;
            // 匹配类型表头默认设置为0,配置明细界面自动携带
            Model.SetValue("FMatchType", 0);
        }

        /// <summary>
        /// Looks the pressed field up in _dctBeforeF7Select and calls the registered handler. The
        /// null check skips a key registered with no action.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            Action<BeforeF7SelectEventArgs> @delegate = null;
            // 检测是否存在方案
            if (_dctBeforeF7Select.TryGetValue(e.FieldKey, out @delegate) && @delegate != null)
            {
                // 调用方法
                @delegate(e);
            }
        }

        /// <summary>
        ///     获取配置记录
        /// </summary>
        public void GetAutoRecords()
        {
            // 记录中要查询的字段列表
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            // Seven columns are read, and SetEntityRecordList copies each one into the list grid.
            // Rows come back distinct and sorted by FModifyDate descending, so the most recently
            // changed configuration is listed first.
            selectors.Add(new SelectorItemInfo("Fid"));
            selectors.Add(new SelectorItemInfo("FCancelStatus"));
            selectors.Add(new SelectorItemInfo("FCreatorId"));
            selectors.Add(new SelectorItemInfo("FModifierId"));
            selectors.Add(new SelectorItemInfo("FMatchType"));
            selectors.Add(new SelectorItemInfo("FModifyDate"));
            selectors.Add(new SelectorItemInfo("FName"));
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter
            {
                FormId = "AP_AutoMatchConfig",
                SelectItems = selectors,
                IsDistincted = true,
                OrderByClauseWihtKey = "FModifyDate desc",
            };
            // 内置查询
            configAutoRecords = QueryServiceHelper.GetDynamicObjectCollection(base.Context, paremeter, null);
            // 填充到记录表格中
            SetEntityRecordList();
        }

        /// <summary>
        ///     单据事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Status "B" is what TBREMOVE writes after cancelling a configuration. Once it is
            // loaded, every button in this switch is ignored.
            string value = Model.GetValue("FCancelStatus").ToString();
            if (value.Equals("B")) return;
            switch (e.Key)
            {
                case "FBTAUTOCONFIG":
                    // 保存自动化配置
                    IOperationResult result = new OperationResult();
                    try
                    {
                        // For a new configuration a copy of the current model becomes the object
                        // to save. When a record is being edited, the object loaded by
                        // EntityRowClick (or reloaded by ConFigCheck) is passed instead.
                        if (!isUpdate) checkConfigObj = ObjectUtils.CreateCopy(Model.DataObject) as DynamicObject;
                        // ConFigCheck only adds validation errors to result. The service runs only
                        // if none were added, and its result then replaces the local one.
                        ConFigCheck(result);
                        if (result.ValidationErrors.Count == 0)
                            result = MatchConfigAutoSericeHelper.AutoMatchConfigExecute(this.Context, this.View,
                                checkConfigObj);
                        // A failed check or failed service call is reported through ShowMessage.
                        // The break leaves the caches and the list untouched.
                        if (!result.IsSuccess)
                        {
                            ShowMessage(result);
                            break;
                        }
                        //删除缓存
                        if (dicConfigFid_obj.Keys.Contains(Convert.ToInt64(checkConfigObj["Id"])))
                        {
                            dicConfigFid_obj.Remove(Convert.ToInt64(checkConfigObj["Id"]));
                        }
                        // Drops cached metadata for every bill form in the saved entry, so
                        // SetEntityData reloads field definitions the service may have just
                        // changed.
                        DynamicObjectCollection entryItems = checkConfigObj[fentryOrmKey] as DynamicObjectCollection;
                        if (entryItems != null && entryItems.Count > 0)
                        {
                            foreach (DynamicObject entry in entryItems)
                            {
                                if (_dcFormId_Meta.Keys.Contains(Convert.ToString(entry["FBILLID_Id"])))
                                {
                                    _dcFormId_Meta.Remove(Convert.ToString(entry["FBILLID_Id"]));
                                }
                            }
                        }
                        // After a successful save the list is queried again and the form switches
                        // from the button panel to the success panel.
                        GetAutoRecords();
                        View.GetControl("FPanelbtn").Visible = false;
                        View.GetControl("FPanelSuccess").Visible = true;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the steps above is rethrown as a KDException carrying
                        // only the original message text.
                        throw new KDException("", ex.Message);
                    }
                    break;
                // Opens AP_FieldConfig read-only inside the page for the current match field.
                // FMatchFieldId is only set when SetEntityData resolves a field on a loaded
                // record, so with a new, unsaved configuration this button does nothing.
                case "FMATCHFIELD":
                    // 关联核销字段
                    BillShowParameter showParam = new BillShowParameter
                    {
                        FormId = "AP_FieldConfig",
                        ParentPageId = this.View.PageId,
                        Status = OperationStatus.VIEW,
                        AllowNavigation = false,
                        OpenStyle = {ShowType = ShowType.InContainer}
                    };
                    if (FMatchFieldId > 0)
                    {
                        showParam.PKey = FMatchFieldId.ToString();
                        showParam.CustomComplexParams.Add("Fid", FMatchFieldId);
                        this.View.ShowForm(showParam);
                    }

                    break;
                // The "1" suffixed flags are the copies SetHeadValue writes from a loaded record.
                // SetFromId must run first so fSpecialFromId matches the current match type, and
                // ShowParam opens nothing while FMatchFieldId is 0.
                case "FLINKSPECIAL":
                    // 关联特殊
                    if (Convert.ToBoolean(Model.GetValue("FIsShowSpecial1")))
                    {
                        SetFromId();
                        // 关联特殊
                        ShowParam(fSpecialFromId);
                    }
                    break;
                // Same pattern as the special link: check the loaded flag, refresh the form ids,
                // then open the write-off form for the current match field.
                case "FLINKWRITEOFF":
                    // 关联核销
                    if (Convert.ToBoolean(Model.GetValue("FIsShowWriteOff1")))
                    {
                        SetFromId();
                        // 关联核销界面
                        ShowParam(fWriteOffFromId);
                    }
                    break;
                // Type 1 and 2 map to AP_PaySpecialInner and types 3 and 4 to AR_InnerRecClear, as
                // set by SetFromId.
                case "FLINKSPECIALINNER":
                    // 关联往来特殊界面
                    if (Convert.ToBoolean(Model.GetValue("FIsShowSpecialInner1")))
                    {
                        SetFromId();
                        ShowParam(fInnerFromId);
                    }
                    break;
                // Opens the match scheme form chosen by SetFromId: ordinary schemes for types 1
                // and 3, billing schemes for types 2 and 4.
                case "FLINKMATCHSCHEME":
                    // 关联核销方案界面
                    if (Convert.ToBoolean(Model.GetValue("FIsShowMatchScheme1")))
                    {
                        SetFromId();
                        ShowParam(fMatchSchemeFromId);
                    }
                    break;
                // Opens the match record form for the current type, passing FMatchFieldId through
                // ShowParam.
                case "FLINKMATCHLOG":
                    // 关联核销记录界面
                    if (Convert.ToBoolean(Model.GetValue("FIsShowMatchLog1")))
                    {
                        SetFromId();
                        ShowParam(fMatchLogFromId);
                    }
                    break;
                // Opens AP_Match or AR_Match depending on the type, gated by the carry flag copied
                // from the loaded record.
                case "FLINKMATCHBILL":
                    // 关联核销匹配界面
                    if (Convert.ToBoolean(Model.GetValue("FIsCarryMatchBill1")))
                    {
                        SetFromId();
                        ShowParam(fMatchBillFromId);
                    }
                    break;
                // Clears the configuration grid and resets the type to "0", the value that stands
                // for no bill rows.
                case "FBTCANCEL":
                    Model.DeleteEntryData(FAutoMatchConfigEntry);
                    // 匹配类型表头默认设置为0,配置明细界面自动携带
                    Model.SetValue("FMatchType", "0");
                    View.UpdateView(FAutoMatchConfigEntry);
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Read once before the switch and used by the modify and remove branches to refuse
            // cancelled records.
            string value = Model.GetValue("FCancelStatus").ToString();
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // 新建按钮处理
                case "TBINSERT":
                    // A new configuration starts with type 0 and status "A", and the type control
                    // is enabled again after a loaded record may have locked it.
                    Model.SetValue("FMatchType", 0);
                    Model.SetValue("FCancelStatus", "A");
                    View.GetControl("FMatchType").Enabled = true;
                    View.UpdateView("FWaterMark");
                    break;
                // 修改
                case "TBUPDATE":
                    if (value.Equals("B"))
                    {
                        View.ShowMessage(ResManager.LoadKDString("已作废配置不可再修改！", "0032904000027281", SubSystemType.FI));
                        return;
                    }

                    // isUpdate is true only after a saved record was loaded by a list click, so
                    // modify needs a selected record first.
                    if (!isUpdate)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先单击选中一行记录,再修改！", "0032904000026731", SubSystemType.FI));
                        return;
                    }

                    // Editing re-enables the header flags and field column. Rows whose field
                    // SetEntityData resolved (kept in rows) stay locked so an existing match field
                    // cannot be swapped, and the type stays locked because the bill rows depend on
                    // it.
                    SetProperty(true);
                    foreach (int row in rows)
                    {
                        View.GetFieldEditor("FFieldName", row).Enabled = false;
                    }

                    View.GetControl("FMatchType").Enabled = false;
                    break;
                case "TBREMOVE":
                    if (value.Equals("B"))
                    {
                        View.ShowMessage(ResManager.LoadKDString("已作废无需再作废！", "0032904000026309", SubSystemType.FI));
                        return;
                    }

                    // Cancelling needs both a loaded object and edit mode, meaning a record picked
                    // from the list.
                    if (checkConfigObj == null || !isUpdate)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择要作废的记录", "0032904000026310", SubSystemType.FI));
                        return;
                    }

                    if (checkConfigObj != null)
                    {
                        // The configuration id is read here, outside the dialog callback, so the
                        // callback deletes the record that was selected when the dialog was
                        // opened.
                        int fid = Convert.ToInt32(checkConfigObj["Id"]);
                        DynamicObjectCollection entryItems =
                            checkConfigObj[fentryOrmKey] as DynamicObjectCollection;
                        if (entryItems != null)
                        {
                            // The match field id is taken from the first entry row. A value of 0
                            // means the stored row no longer resolves to a match field, and the
                            // cancel stops before asking for confirmation.
                            int matchfieldId = Convert.ToInt32(entryItems[0]["FFieldId_Id"]);
                            if (matchfieldId == 0)
                            {
                                View.ShowMessage(ResManager.LoadKDString("作废失败，未取到核销字段信息，请检查核销字段是否已被删除！",
                                    "0032904000027139", SubSystemType.FI));
                                return;
                            }

                            // The delete runs only in the Yes callback. When DeleteFieldConfig
                            // reports success, the status is set to "B" on the loaded object, the
                            // model and the matching row of configAutoRecords. The list is then
                            // redrawn from memory instead of queried again.
                            View.ShowMessage(
                                ResManager.LoadKDString(
                                    "是否确认作废！\n 1、作废后将不能再反作废；\n 2、作废后自动配置的所有数据将不存在，包括生成的核销字段、配置的核销单据字段 ",
                                    "0032904000027284", SubSystemType.FI),
                                MessageBoxOptions.YesNo, res =>
                                {
                                    if (res == MessageBoxResult.Yes)
                                    {
                                        bool flag =
                                            MatchConfigAutoSericeHelper.DeleteFieldConfig(this.Context, matchfieldId,
                                                fid);
                                        if (flag)
                                        {
                                            checkConfigObj["FCancelStatus"] = "B";
                                            Model.SetValue("FCancelStatus", "B");
                                            View.UpdateView("FWaterMark");
                                            // Only the first list entry with the same id is
                                            // updated, and its modifier and modify date are filled
                                            // locally so the list shows the change without a new
                                            // query.
                                            foreach (var config in configAutoRecords)
                                            {
                                                if (Convert.ToInt32(config["FID"]) == fid)
                                                {
                                                    config["FCancelStatus"] = "B";
                                                    config["FModifierId"] = this.Context.UserId;
                                                    config["FModifyDate"] = DateTime.Now;
                                                    SetEntityRecordList();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                });
                        }
                    }

                    break;
                case "FBTCANCEL":
                    // Same reset as the FBTCANCEL button: clear the grid and set the type back to
                    // "0".
                    Model.DeleteEntryData(FAutoMatchConfigEntry);
                    // 匹配类型表头默认设置为0,配置明细界面自动携带
                    Model.SetValue("FMatchType", "0");
                    View.UpdateView(FAutoMatchConfigEntry);
                    break;
            }
        }

        // 得到值之后去赋值
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key)
            {
                // When the chosen field name is cleared, the key, type, location and length
                // derived from it are cleared on the same row, so ConFigCheck does not count that
                // row.
                case "FFieldName":
                    // 清空时
                    if (string.IsNullOrWhiteSpace(Convert.ToString(e.NewValue)))
                    {
                        Model.SetValue("FFieldKey", "", e.Row);
                        Model.SetValue("FFieldType", "", e.Row);
                        Model.SetValue("FFIELDLOCATION", "", e.Row);
                        Model.SetValue("FFieldLength", "", e.Row);
                    }

                    break;
                case "FMatchType":
                    // Any non-zero type turns all six flags on and rebuilds one row per bill form
                    // of that type. isClick is false, so no stored field data is filled in.
                    if (!e.NewValue.ToString().Equals("0"))
                    {
                        // 带出配置信息（下拉动态设置藏配置选项）
                        Model.SetValue("FIsShowSpecial", true);
                        Model.SetValue("FIsShowMatchLog", true);
                        Model.SetValue("FIsShowWRITEOFF", true);
                        Model.SetValue("FIsCarryMatchBill", true);
                        Model.SetValue("FIsShowMatchScheme", true);
                        Model.SetValue("FIsShowSpecialInner", true);
                        // 动态修改单据类型
                        SetEntityData(FAutoMatchConfigEntry, matchType_Bill_Dic[e.NewValue.ToString()], false);
                    }
                    else
                    {
                        // Type "0" has no bill set: the grid is emptied and the controls are
                        // editable again.
                        Model.DeleteEntryData(FAutoMatchConfigEntry);
                        View.UpdateView(FAutoMatchConfigEntry);
                        SetProperty(true);
                    }

                    // Any type change leaves edit mode, so the next save copies the model as a new
                    // configuration. SetEntityDatas sets isUpdate again only after its own header
                    // writes.
                    isUpdate = false;
                    break;
            }
        }

        /// <summary>
        /// A double click is handled exactly like a single click on the same row.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            EntityRowClick(e);
        }

        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Only clicks on the saved-configuration list load a record. The list row's FtxtFid is
            // the configuration id.
            if (e.Key.ToUpperInvariant().Equals("FAUTOMATCHCONFIGLIST"))
            {
                Int64 Fid = Convert.ToInt64(Model.GetValue("FtxtFid", e.Row));
                if (!dicConfigFid_obj.Keys.Contains(Fid))
                {
                    // The first load of an id is cached for later clicks. If the id no longer
                    // exists, null is cached and the form stays as it is.
                    dicConfigFid_obj.Add(Fid,
                        BusinessDataServiceHelper
                            .Load(View.Context, new object[] {Fid}, View.BusinessInfo.GetDynamicObjectType())
                            .FirstOrDefault());
                }

                // The loaded record becomes checkConfigObj, which later drives save, cancel and
                // the row rebuild in SetEntityDatas.
                checkConfigObj = dicConfigFid_obj[Fid];
                if (checkConfigObj != null)
                {
                    SetEntityDatas(FAutoMatchConfigEntry, checkConfigObj, true);
                }
            }
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // 当前操作对象标识
            string formId = "";
            // The display name of the opened form is passed to the license check. If any part of
            // the metadata chain is missing, the check receives an empty string.
            if (e.OpenParameter != null && e.OpenParameter.FormMetaData != null &&
                e.OpenParameter.FormMetaData.BusinessInfo != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null &&
                e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
            {
                formId = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }

            LicenseVerifier.CheckViewOnlyOperation(e.Context, formId);
        }

        #region 业务校验

        /// <summary>
        /// 单据字段标识赋值分录行
        /// </summary>
        /// <param name="e"></param>
        private void QuotePropertyField(BeforeF7SelectEventArgs e)
        {
            // The chooser needs the bill form of this row. Rows with no FBILLID or an empty id
            // open nothing.
            DynamicObject dyCurrObj = Model.GetValue("FBILLID", e.Row) as DynamicObject;
            if (dyCurrObj == null) return;
            string fbillId = Convert.ToString(dyCurrObj["Id"]);
            if (fbillId != null && !string.IsNullOrWhiteSpace(fbillId))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "AP_ChooseField";
                showParameter.OpenStyle.ShowType = ShowType.Modal;
                // The Key parameter is added before the suffix is applied, so the chooser always
                // receives the plain form id.
                showParameter.CustomParams.Add("Key", fbillId.ToString());
                // These two forms appear under several types with different entries, so the type
                // is appended before the lookup: AR_receivable with type "3" becomes
                // "AR_receivable3", which maps to "FEntityPlan".
                if (fbillId.Equals("AR_receivable") || fbillId.Equals("AP_Payable"))
                {
                    fbillId += Convert.ToString(Model.GetValue("FMatchType"));
                }

                if (bill_Entity_Dic.Keys.Contains(fbillId))
                {
                    showParameter.CustomParams.Add("EntryEntity", bill_Entity_Dic[fbillId]);
                }

                // The modal result is read as a map from field key to Field, and only its first
                // pair is used. Its name, key, type label and entity name are written to the row
                // that started the F7.
                this.View.ShowForm(showParameter, new Action<FormResult>(result =>
                {
                    if (result.ReturnData != null)
                    {
                        Dictionary<string, Field> data = result.ReturnData as Dictionary<string, Field>;
                        string fieldType = GetFieldTypeName(data.FirstOrDefault().Value);
                        // 选中的字段信息写入当前行
                        Model.SetValue(e.FieldKey, data.FirstOrDefault().Value.Name.ToString(), e.Row);
                        Model.SetValue("FFieldKey", data.FirstOrDefault().Key, e.Row);
                        Model.SetValue("FFieldType", fieldType, e.Row);
                        Model.SetValue("FFIELDLOCATION", data.FirstOrDefault().Value.Entity.Name.ToString(), e.Row);
                        // Length is set only for text fields. An integer length description of
                        // 2500 or less is tripled (100 becomes 300, 2500 becomes 7500), a larger
                        // one such as 3000 is kept, and a description that is not an integer gives
                        // 255.
                        if (fieldType == ResManager.LoadKDString("字符", "0032904000026215", SubSystemType.FI))
                        {
                            // 自定义长度(单据类型为字符型，如果长度小于2500，长度赋值为取到核销字段的三倍，避免出现长度不足情况）
                            String length = Convert.ToString(data.FirstOrDefault().Value.GetFieldLengthDescription());
                            if (StringUtils.IsInt(length))
                            {
                                Model.SetValue("FFieldLength", Convert.ToInt32(length) > 2500
                                        ? Convert.ToInt32(length)
                                        : Convert.ToInt32(length) * 3,
                                    e.Row);
                            }
                            else
                            {
                                Model.SetValue("FFieldLength", 255, e.Row);
                            }
                        }
                    }
                }));
            }
        }
        #endregion

        #region 暂时用于赋值

        /// <summary>
        /// 赋值分录表
        /// </summary>
        /// <param name="dataDic"></param>
        private void SetEntityData(string entityKey, Dictionary<string, string> dataDic, bool isClick)
        {
            // Rebuilds the grid from a type's bill map. Row 0 is written without
            // CreateNewEntryRow, and each later key creates its row first, so index i always
            // matches the current key. BeginIniti and EndIniti wrap the writes, and UpdateView
            // then redraws the grid once.
            if (dataDic == null)
            {
                return;
            }

            IMetaDataService provider = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            Model.DeleteEntryData(entityKey);
            Model.BeginIniti();
            int i = 0;
            // rows is rebuilt from scratch here, so TBUPDATE only locks rows resolved in the
            // latest rebuild.
            rows.Clear();
            foreach (string key in dataDic.Keys)
            {
                if (i > 0)
                {
                    Model.CreateNewEntryRow(entityKey);
                }

                Model.SetValue("FNumber", key, i);
                Model.SetValue("FBILLID", dataDic[key], i);
                // With isClick set, each row is matched to the stored entry for the same bill
                // form. A loaded configuration with no stored entries fills bill ids only.
                if (isClick && checkConfigObj != null)
                {
                    DynamicObjectCollection entryItems = checkConfigObj[fentryOrmKey] as DynamicObjectCollection;
                    if (entryItems == null || entryItems.Count == 0)
                    {
                        i++;
                        continue;
                    }

                    DynamicObject checkConfigEntry =
                        entryItems.Where((DynamicObject r) => Convert.ToString(r["FBILLID_Id"]).Equals(dataDic[key]))
                            .FirstOrDefault();
                    // A bill form with no stored row still gets the first stored row's FFieldId,
                    // so every row refers to the same match field even when no bill field is set
                    // for it.
                    if (checkConfigEntry == null)
                    {
                        Model.SetValue("FFieldId", entryItems[0]["FFieldId_Id"], i);
                        i++;
                        continue;
                    }

                    // Form metadata is loaded once per form id and kept until a save for that form
                    // clears it.
                    if (!_dcFormId_Meta.Keys.Contains(dataDic[key]))
                    {
                        _dcFormId_Meta.Add(dataDic[key],
                            (FormMetadata) provider.Load(View.Context, dataDic[key], true));
                    }

                    Field FMatchField = _dcFormId_Meta[dataDic[key]].BusinessInfo
                        .GetField(checkConfigEntry["FFieldKey"].ToString());
                    // If the stored field key no longer exists in the form, the row keeps only its
                    // bill id and is not added to rows.
                    if (FMatchField != null)
                    {
                        rows.Add(i);
                        var dataType = GetFieldTypeName(FMatchField);
                        // Each resolved row overwrites FMatchFieldId, so the value left after the
                        // loop comes from the last resolved row. The link buttons and ShowParam
                        // use it.
                        FMatchFieldId = Convert.ToInt32(checkConfigEntry["FFieldId_Id"]);
                        Model.SetValue("FFieldKey", checkConfigEntry["FFieldKey"], i);
                        Model.SetValue("FFieldId", checkConfigEntry["FFieldId_Id"], i);
                        Model.SetValue("FFieldName", FMatchField.Name.ToString(), i);
                        Model.SetValue("FFieldType", dataType, i);
                        Model.SetValue("FFIELDLOCATION", FMatchField.Entity.Name.ToString(), i);
                        // Same length rule as the F7 chooser: at most 2500 is tripled, larger
                        // values are kept, and a value that is not an integer gives 255.
                        if (dataType == ResManager.LoadKDString("字符", "0032904000026215", SubSystemType.FI))
                        {
                            // 自定义长度(单据类型为字符型，如果长度小于2500，长度赋值为取到核销长度的三倍，避免出现长度不足情况）
                            String length = Convert.ToString(FMatchField.GetFieldLengthDescription());
                            if (StringUtils.IsInt(length))
                            {
                                Model.SetValue("FFieldLength", Convert.ToInt32(length) > 2500
                                        ? Convert.ToInt32(length)
                                        : Convert.ToInt32(length) * 3,
                                    i);
                            }
                            else
                            {
                                Model.SetValue("FFieldLength", 255, i);
                            }
                        }
                    }
                }

                i++;
            }

            Model.EndIniti();
            View.UpdateView(entityKey);
        }

        /// <summary>
        ///     记录列表
        /// </summary>
        private void SetEntityRecordList()
        {
            // The list grid is only rebuilt when a query result exists. An empty result still
            // clears the grid and leaves no data rows.
            if (configAutoRecords == null)
            {
                return;
            }

            Model.DeleteEntryData("FAutoMatchConfigList");
            Model.BeginIniti();
            int i = 0;
            foreach (DynamicObject item in configAutoRecords)
            {
                if (i > 0)
                {
                    Model.CreateNewEntryRow("FAutoMatchConfigList");
                }

                // Column values are copied one to one from the query in GetAutoRecords.
                // FBillStatus receives the cancel status as text, such as "A" or "B".
                Model.SetValue("FtxtFid", item["Fid"], i);
                Model.SetValue("FTxtCreator", item["FCreatorId"], i);
                Model.SetValue("FTxtModifier", item["FModifierId"], i);
                Model.SetValue("FTxtField", item["FName"], i);
                Model.SetValue("FComFMatchType", item["FMatchType"], i);
                Model.SetValue("FTxtModifyDate", item["FModifyDate"], i);
                Model.SetValue("FBillStatus", item["FCancelStatus"].ToString(), i);

                i++;
            }

            Model.EndIniti();
            View.UpdateView("FAutoMatchConfigList");
        }

        #endregion

        #region 保存时的校验

        /// <summary>
        /// 保存检测匹配字段状态
        /// </summary>
        /// <param name="result"></param>
        public void ConFigCheck(IOperationResult result)
        {
            // Validation reads the form model, not checkConfigObj, so it checks what the user sees
            // on screen.
            DynamicObject model = this.Model.DataObject;
            List<string> Bills = new List<string>();
            List<string> errorMesges = new List<string>();
            var entryItems = model[fentryOrmKey] as DynamicObjectCollection;
            String firstConFigMatchFieldType = "";
            // 行
            if (entryItems != null)
            {
                var FIsShowSpecial = Convert.ToBoolean(model["FIsShowSpecial"]);
                var FIsShowMatchLog = Convert.ToBoolean(model["FIsShowMatchLog"]);
                var FIsShowWRITEOFF = Convert.ToBoolean(model["FIsShowWRITEOFF"]);
                var FIsCarryMatchBill = Convert.ToBoolean(model["FIsCarryMatchBill"]);
                var FIsShowMatchScheme = Convert.ToBoolean(model["FIsShowMatchScheme"]);
                var FIsShowSpecialInner = Convert.ToBoolean(model["FIsShowSpecialInner"]);
                var FMatchType = model["FMATCHTYPE"].ToString();

                // Optimistic concurrency check: the stored record is reloaded by id, and its
                // FModifyDate is compared as text with the date captured when it was loaded.
                if (isUpdate)
                {
                    Int64 FId = Convert.ToInt64(checkConfigObj["Id"]);
                    // 查询是否被修改
                    DynamicObject dynamicObj = BusinessDataServiceHelper
                        .Load(View.Context, new object[] {FId}, View.BusinessInfo.GetDynamicObjectType())
                        .FirstOrDefault();
                    if (Convert.ToString(dynamicObj["FModifyDate"]) != Convert.ToString(checkConfigObj["FModifyDate"]))
                    {
                        // On a mismatch the list, the cache entry and checkConfigObj are replaced
                        // by the stored version and the grid is redrawn, so the user sees the
                        // other user's changes before trying again. All later checks are skipped.
                        errorMesges.Add(ResManager.LoadKDString("该配置已被他人修改,请重新确认后修改！", "0032904000027095", SubSystemType.FI));
                        GetAutoRecords();
                        if (!dicConfigFid_obj.Keys.Contains(FId))
                        {
                            dicConfigFid_obj.Add(FId, dynamicObj);
                        }
                        else
                        {
                            dicConfigFid_obj.Remove(FId);
                            dicConfigFid_obj.Add(FId, dynamicObj);
                        }

                        checkConfigObj = dynamicObj;
                        SetEntityDatas(FAutoMatchConfigEntry, checkConfigObj, true);
                    }
                }


                if (errorMesges.Count == 0)
                {
                    // Only rows with a chosen field key are checked, and their bill form ids are
                    // collected into Bills for the form rules below.
                    foreach (DynamicObject itemRow in entryItems)
                    {
                        var FFieldKey = Convert.ToString(itemRow["FFieldKey"]);
                        var FFieldId = itemRow["FFieldId"] as DynamicObject;
                        var FBILLID = itemRow["FBILLID"];
                        var BillKey = itemRow["FBILLID_Id"].ToString();
                        if (!string.IsNullOrWhiteSpace(FFieldKey))
                        {
                            // 校验类型是否改变
                            if (FFieldId != null && !FFieldId["FFieldType"].ToString()
                                    .Equals(fieldString_Dic[itemRow["FFieldType"].ToString()]
                                        .ToString()))
                            {
                                errorMesges.Add(string.Format(
                                    ResManager.LoadKDString("{0}：所选单据字段，字段类型与核销字段【{1}】类型不一致，不允许修改！",
                                        "0032904000027364",
                                        SubSystemType.FI),
                                    itemRow["FFieldName"],
                                    FFieldId["name"]));
                            }
                            // 校验类型是否一致
                            else if (!string.IsNullOrEmpty(firstConFigMatchFieldType) &&
                                !firstConFigMatchFieldType.Equals(
                                    itemRow["FFieldType"].ToString()))
                            {
                                errorMesges.Add(string.Format(
                                    ResManager.LoadKDString("{0}：所选单据字段，字段类型与第一行字段类型不一致，请重新选择！",
                                        "0032904000026330", SubSystemType.FI),
                                    itemRow["FFieldName"]));
                            }

                            Bills.Add(BillKey);
                            firstConFigMatchFieldType = itemRow["FFieldType"].ToString();
                        }
                    }

                    // At least one row must have a field chosen.
                    if (Bills.Count == 0) errorMesges.Add(string.Format(
                        ResManager.LoadKDString("请最少配置一种单据！",
                            "0032904000027366", SubSystemType.FI)));
                    else
                    {
                        // With the carry flag on and type 1 or 3, at least one of the match, bad
                        // debt or inner clearing forms must be among the configured bills.
                        if (FIsCarryMatchBill && !Bills.Contains("AR_Match") && !Bills.Contains("AP_Match") &&
                            "1,3".Contains(FMatchType) &&
                            !Bills.Contains("AR_BADDEBTRECOVEY") && !Bills.Contains("AR_BADDebtLoss") &&
                            !Bills.Contains("AP_InnerPayClear") && !Bills.Contains("AR_InnerRecClear"))
                        {
                            errorMesges.Add(ResManager.LoadKDString("携带到自动生成的核销单及调整单中，核销单、核销记录必录！",
                                "0032904000026685",
                                SubSystemType.FI));
                        }

                        //核销记录中应收应付单、核销记录必录
                        if (FIsShowMatchLog && !Bills.Contains("AR_MatchRecord") && !Bills.Contains("AP_MatchRecord") &&
                            !Bills.Contains("AR_BillingMatchRecord") &&
                            !Bills.Contains("AP_BillingMatchRecord"))
                        {
                            errorMesges.Add(ResManager.LoadKDString("显示在核销记录中，核销记录必录！",
                                "0032904000026526",
                                SubSystemType.FI));
                        }

                        // The carry flag needs the match-log flag, which in turn needs the match
                        // record forms checked above.
                        if (FIsCarryMatchBill && !FIsShowMatchLog)
                        {
                            errorMesges.Add(ResManager.LoadKDString("携带到自动生成的核销单及调整单中、核销单、核销记录必录！",
                                "0032904000026685",
                                SubSystemType.FI));
                        }

                        // Adds the per-type rule that at least one main bill form must be
                        // configured.
                        checkMustInput(errorMesges, Bills, model);
                    }
                }


                // Each message becomes a separate error-level entry keyed by the model's id, and
                // any single message marks the whole result as failed.
                foreach (string errorMsg in errorMesges)
                {
                    var FID = Convert.ToInt64(model["Id"]);
                    var validationError = new ValidationErrorInfo(string.Empty, FID.ToString(), 0, 0,
                        FID.ToString(),
                        errorMsg, "",
                        ErrorLevel.Error);
                    result.ValidationErrors.Add(validationError);
                    result.IsSuccess = false;
                }
            }
        }

        /// <summary>
        /// 检查单据是否必录
        /// </summary>
        /// <param name="errorMesges"></param>
        /// <param name="fromIds"></param>
        /// <param name="matchConfig"></param>
        public void checkMustInput(List<string> errorMesges, List<string> fromIds, DynamicObject matchConfig)
        {
            // The rules apply only when the log or carry flag is set. Types 1 and 3 require one of
            // their four main forms under either flag, while types 2 and 4 apply their rule only
            // when the log flag is on.
            String FMatchType = matchConfig["FMATCHTYPE"].ToString();
            var FIsShowMatchLog = Convert.ToBoolean(matchConfig["FIsShowMatchLog"]);
            var FIsCarryMatchBill = Convert.ToBoolean(matchConfig["FIsCarryMatchBill"]);
            if (FIsShowMatchLog || FIsCarryMatchBill)
            {
                switch (FMatchType)
                {
                    // 应付付款
                    case "1":
                        if (!fromIds.Contains("AP_Payable") && !fromIds.Contains("AP_PAYBILL") &&
                            !fromIds.Contains("AP_OtherPayable") && !fromIds.Contains("AP_REFUNDBILL"))
                            errorMesges.Add(ResManager.LoadKDString("显示在核销记录或核销单中,应付单、其他应付单、付款单、付款退款单必录其一！",
                                "0032904000026527",
                                SubSystemType.FI));
                        break;
                    // 应付开票
                    case "2":
                        if (FIsShowMatchLog && !fromIds.Contains("AP_Payable") && !fromIds.Contains("IV_PURCHASEOC") &&
                            !fromIds.Contains("IV_PURCHASEIC") && !fromIds.Contains("IV_PUREXVATIN") &&
                            !fromIds.Contains("IV_PUREXPINV"))
                            errorMesges.Add(ResManager.LoadKDString("显示在核销记录中,应付单、采购发票、进项发票必录其一！",
                                "0032904000027137",
                                SubSystemType.FI));
                        break;
                    // 收款
                    case "3":
                        if (!fromIds.Contains("AR_receivable") && !fromIds.Contains("AR_RECEIVEBILL") &&
                            !fromIds.Contains("AR_OtherRecAble") && !fromIds.Contains("AR_REFUNDBILL"))
                            errorMesges.Add(ResManager.LoadKDString("显示在核销记录或核销单中,应收单、其他应收单、收款单、收款退款单必录其一！",
                                "0032904000026528",
                                SubSystemType.FI));
                        break;
                    // 应收开票
                    case "4":
                        if (FIsShowMatchLog && !fromIds.Contains("AR_receivable") && !fromIds.Contains("IV_SALESOC") &&
                            !fromIds.Contains("IV_SALESIC") && !fromIds.Contains("IV_SALEEXINV") &&
                            !fromIds.Contains("IV_SALEEXVATIN"))
                            errorMesges.Add(ResManager.LoadKDString("显示在核销记录中,应收单、销售发票、销项发票必录其一！",
                                "0032904000027138",
                                SubSystemType.FI));
                        break;
                }
            }
        }

        // 获取字段类型
        public string GetFieldTypeName(Field field)
        {
            // 默认设置为字符型
            var dataType = ResManager.LoadKDString("字符", "0032904000026215", SubSystemType.FI);
            // Maps the field's storage type to one of the localized labels used as keys in
            // fieldString_Dic. Bit and char storage both get the boolean label, and any storage
            // type not listed keeps the text label.
            switch ((SqlStorageType) field.FieldType)
            {
                case SqlStorageType.Sqlreal:
                case SqlStorageType.Sqlmoney:
                case SqlStorageType.Sqlfloat:
                case SqlStorageType.Sqldecimal:
                case SqlStorageType.Sqlnumeric:
                case SqlStorageType.Sqlsmallmoney:
                    dataType = ResManager.LoadKDString("数字", "0032904000026217", SubSystemType.FI);
                    break;
                case SqlStorageType.Sqltinyint:
                case SqlStorageType.Sqlsmallint:
                case SqlStorageType.Sqlint:
                case SqlStorageType.SqlBigInt:
                    dataType = ResManager.LoadKDString("整数", "0032904000026216", SubSystemType.FI);
                    break;
                case SqlStorageType.Sqltext:
                    dataType = ResManager.LoadKDString("字符", "0032904000026215", SubSystemType.FI);
                    break;
                case SqlStorageType.Sqlsmalldatetime:
                    dataType = ResManager.LoadKDString("日期", "0032904000026218", SubSystemType.FI);
                    break;
                case SqlStorageType.Sqldatetime:
                    dataType = ResManager.LoadKDString("日期时间", "0037074000026229", SubSystemType.FI);
                    break;
                case SqlStorageType.Sqlbit:
                case SqlStorageType.Sqlchar:
                    dataType = ResManager.LoadKDString("布尔", "0032904000023832", SubSystemType.FI);
                    break;
            }

            return dataType;
        }

        #endregion

        /// <summary>
        /// Loads a saved record into the form: the header is copied, the type's bill rows are
        /// rebuilt with stored fields filled, and the form is made read-only. isUpdate is set last
        /// so that a reset made while SetHeadValue writes FMatchType does not remain.
        /// </summary>
        private void SetEntityDatas(string entityKey, DynamicObject configObj, bool isClick)
        {
            if (configObj == null)
            {
                return;
            }

            // The row set comes from the record's own match type, not from the current header
            // value.
            Dictionary<string, string> dataDic = matchType_Bill_Dic[configObj["FMatchType"].ToString()];
            SetProperty(false);
            // 表头赋值
            SetHeadValue(configObj);
            //业务对象分录赋值
            SetEntityData(entityKey, dataDic, true);
            isUpdate = true;
            View.UpdateView("FWaterMark");
        }

        /// <summary>
        /// 设置是否可编辑
        /// </summary>
        /// <param name="value">是否可编辑</param>
        public void SetProperty(bool value)
        {
            // true gives the editable state with the save button panel; false locks the header
            // flags, type and field column and shows the success panel instead.
            View.GetControl("FIsShowSpecial").Enabled = value;
            View.GetControl("FIsShowMatchLog").Enabled = value;
            View.GetControl("FIsShowWRITEOFF").Enabled = value;
            View.GetControl("FIsCarryMatchBill").Enabled = value;
            View.GetControl("FIsShowMatchScheme").Enabled = value;
            View.GetControl("FIsShowSpecialInner").Enabled = value;
            View.GetControl("FMatchType").Enabled = value;
            View.GetControl("FFieldName").Enabled = value;
            if (!value)
            {
                View.GetControl("FPanelbtn").Visible = false;
                View.GetControl("FPanelSuccess").Visible = true;
            }
            else
            {
                View.GetControl("FPanelSuccess").Visible = false;
                View.GetControl("FPanelbtn").Visible = true;
            }
        }

        public void SetHeadValue(DynamicObject matchConfig)
        {
            // Copies the stored status, type and six flags into the editable header fields.
            Model.SetValue("FCancelStatus", matchConfig["FCancelStatus"]);
            Model.SetValue("FMatchType", matchConfig["FMatchType"]);
            Model.SetValue("FIsShowSpecial", matchConfig["FIsShowSpecial"]);
            Model.SetValue("FIsShowMatchLog", matchConfig["FIsShowMatchLog"]);
            Model.SetValue("FIsShowWRITEOFF", matchConfig["FIsShowWRITEOFF"]);
            Model.SetValue("FIsCarryMatchBill", matchConfig["FIsCarryMatchBill"]);
            Model.SetValue("FIsShowMatchScheme", matchConfig["FIsShowMatchScheme"]);
            Model.SetValue("FIsShowSpecialInner", matchConfig["FIsShowSpecialInner"]);

            // 关联按钮使用的显示标识
            Model.SetValue("FIsShowSpecial1", matchConfig["FIsShowSpecial"]);
            Model.SetValue("FIsShowMatchLog1", matchConfig["FIsShowMatchLog"]);
            Model.SetValue("FIsShowWRITEOFF1", matchConfig["FIsShowWRITEOFF"]);
            Model.SetValue("FIsCarryMatchBill1", matchConfig["FIsCarryMatchBill"]);
            Model.SetValue("FIsShowMatchScheme1", matchConfig["FIsShowMatchScheme"]);
            Model.SetValue("FIsShowSpecialInner1", matchConfig["FIsShowSpecialInner"]);

            // Each link button is enabled only if the matching flag was saved on.
            View.GetControl("FLinkSpecial").Enabled = Convert.ToBoolean(matchConfig["FIsShowSpecial"]);
            View.GetControl("FLinkWriteOff").Enabled = Convert.ToBoolean(matchConfig["FIsShowWRITEOFF"]);

            View.GetControl("FLinkSpecialInner").Enabled = Convert.ToBoolean(matchConfig["FIsShowSpecialInner"]);
            View.GetControl("FLinkMatchScheme").Enabled = Convert.ToBoolean(matchConfig["FIsShowMatchScheme"]);
            View.GetControl("FLinkMatchLog").Enabled = Convert.ToBoolean(matchConfig["FIsShowMatchLog"]);
            View.GetControl("FLinkMatchBill").Enabled = Convert.ToBoolean(matchConfig["FIsCarryMatchBill"]);
        }

        protected void SetFromId()
        {
            // Picks the target form ids and SubSystemId for the link buttons from the current
            // match type. Any other type leaves the values from the previous call, which start as
            // empty strings.
            String matchType = Model.GetValue("FMatchType").ToString();
            switch (matchType)
            {
                case "1":
                    SubSystemId = "6";
                    // 特殊
                    fSpecialFromId = "AP_PaySpecial";
                    // 核销
                    fWriteOffFromId = "AP_Write_Off";
                    //往来特殊
                    fInnerFromId = "AP_PaySpecialInner";
                    // 核销记录
                    fMatchLogFromId = "AP_MatchPayRecord";
                    // 携带核销匹配
                    fMatchBillFromId = "AP_Match";
                    // 核销方案
                    fMatchSchemeFromId = "AP_MatchScheme";
                    break;
                case "2":
                    SubSystemId = "6";
                    // 特殊
                    fSpecialFromId = "AP_BillingSpecial";
                    // 核销
                    fWriteOffFromId = "AP_Write_Off";
                    //往来特殊
                    fInnerFromId = "AP_PaySpecialInner";
                    // 核销记录
                    fMatchLogFromId = "AP_MatchOpenRecord";
                    // 携带核销匹配
                    fMatchBillFromId = "AP_Match";
                    // 核销方案
                    fMatchSchemeFromId = "AP_BillingMatchScheme";
                    break;
                case "3":
                    SubSystemId = "5";
                    // 特殊
                    fSpecialFromId = "AR_RecSpecial";
                    // 核销
                    fWriteOffFromId = "AR_Write_Off";
                    //往来特殊
                    fInnerFromId = "AR_InnerRecClear";
                    // 核销记录
                    fMatchLogFromId = "AR_MatchRecRecord";
                    // 携带核销匹配
                    fMatchBillFromId = "AR_Match";
                    // 核销方案
                    fMatchSchemeFromId = "AR_MatchScheme";
                    break;
                case "4":
                    SubSystemId = "5";
                    // 特殊
                    fSpecialFromId = "AR_BillingSpecial";
                    // 核销
                    fWriteOffFromId = "AR_Write_Off";
                    //往来特殊
                    fInnerFromId = "AR_InnerRecClear";
                    // 核销记录
                    fMatchLogFromId = "AR_MatchOpenRecord";
                    // 携带核销匹配
                    fMatchBillFromId = "AR_Match";
                    // 核销方案
                    fMatchSchemeFromId = "AR_BillingMatchScheme";
                    break;
            }
        }

        /// <summary>
        /// 打开相应跳转的表单
        /// </summary>
        /// <param name="fromId"></param>
        protected void ShowParam(string fromId)
        {
            // Opens the target form as a child of this page and passes the current match field.
            // Nothing opens while FMatchFieldId is 0, and the callback ignores the result.
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            // 记住汇总打开窗口的标识
            showParam.ParentPageId = this.View.PageId;
            showParam.FormId = fromId;
            showParam.SubSystemId = SubSystemId;
            // 用于传过去的值区分
            if (FMatchFieldId > 0)
            {
                showParam.CustomComplexParams.Add("FMatchFieldId", FMatchFieldId);
                this.View.ShowForm(showParam, new Action<FormResult>(res => { }));
            }
        }

        /// <summary>
        /// 错误信息显示
        /// </summary>
        /// <param name="operationResult"></param>
        protected void ShowMessage(IOperationResult operationResult)
        {
            // Merges the result's operate results with its validation errors, each error turned
            // into an unsuccessful entry. The batch tips dialog opens only if at least one entry
            // exists.
            OperateResultCollection error = new OperateResultCollection();
            foreach (var r in operationResult.OperateResult)
            {
                error.Add(r);
            }

            foreach (ValidationErrorInfo vei in operationResult.ValidationErrors)
            {
                var operateResult = new OperateResult();
                operateResult.Message = vei.Message;
                operateResult.Name = vei.Title;
                operateResult.MessageType = MessageType.Normal;
                operateResult.SuccessStatus = false;
                error.Add(operateResult);
            }

            if (error.Count > 0)
            {
                this.View.ShowOperateResult(error, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// Clears the model's changed flag before closing, so closing is not treated as leaving
        /// unsaved edits.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // 关闭选项是否修改设置为false
            this.View.Model.DataChanged = false;
        }
    }
}
