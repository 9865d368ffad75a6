/*
 * Serves as the shared base for manufacturing bill form plug-ins. It hooks into the form lifecycle
 * (initialize, bind, push, save, bar clicks and flex-field popups) and offers helpers for owner
 * organizations, currency, selected-row keys and SQL filters. Field locking is switched on by
 * overriding the SrcLockField_* or LockMtoNoField_* members. OnInitialize then registers rules
 * that build a FormBusinessService once and run it on matching rows. Flex locking passes state
 * between events: BeforeFlexSelect caches source and current flex details or affect-plan keys,
 * OnQueryFlexFieldState reads them to disable items, and BeforeFlexClosed clears them.
 * OwnerFilterMaps and DataDirtyTagList keep per-instance state across calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.Organizations;
using Organization = Kingdee.BOS.BusinessEntity.Organizations.Organization;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 制造领域单据维护基类插件
    /// </summary>
    [Description("制造领域单据维护基类插件")]
    public class AbstractMFGBillPlugIn : AbstractBillPlugIn
    {
        #region Const
        /// <summary>
        /// 单据状态
        /// </summary>
        private const string FIELDKEY_DOCUMENTSTATUS = "FDocumentStatus";
        /// <summary>
        /// ORM property name used when a loaded DynamicObject is read directly, as in IsUseabled,
        /// rather than through the model by field key.
        /// </summary>
        private const string ORMFIELDKEY_DOCUMENTSTATUS = "DocumentStatus";
        /// <summary>
        /// 作废状态
        /// </summary>
        private const string FIELDKEY_FORBIDSTATUS = "FFORBIDSTATUS";
        /// <summary>
        /// ORM counterpart of FFORBIDSTATUS, also used only when a DynamicObject is read directly
        /// in IsUseabled.
        /// </summary>
        private const string ORMFIELDKEY_FORBIDSTATUS = "ForbidStatus";
        #endregion

        /// <summary>
        /// 锁字段-根据上游单据锁字段
        /// </summary>
        private FormBusinessService lockMtoNoFieldByConvertRule;

        /// <summary>
        /// 锁字段-根据上游单据锁字段
        /// </summary>
        private FormBusinessService lockFieldByConvertRule;
        /// <summary>
        /// 单据主键
        /// </summary>
        public long BillId
        {
            // Converts the header "Id" to a string and parses it, so null, empty or non-numeric
            // values give 0 instead of throwing; an unsaved bill therefore reports 0.
            get
            {
                //获取单据ID 单据序号对应值
                long result = 0;
                Int64.TryParse(Convert.ToString(Model.DataObject["Id"]), out result);
                return result;
            }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        public char BillStatus
        {
            get
            {
                char result = '\0';
                // Reads the header-level status (row -1) with 'A' passed as the fallback value,
                // then parses it back through a string; '\0' is what remains if that parse fails.
                Char.TryParse(Convert.ToString(MFGBillUtil.GetValue<char>(Model, FIELDKEY_DOCUMENTSTATUS, -1, 'A')), out result);
                return result;
            }
        }

        /// <summary>
        /// 单据体是否支持锁定
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsEntitySupportMultiSel(EntryEntity entryEntity)
        {
            // The default returns true, so BeforeBindData switches every ENTRY grid to multi-row
            // selection; a subclass returns false for an entry to leave that grid's selection mode
            // as laid out.
            return true;
        }

        /// <summary>
        /// 设置业务信息
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);
        }

        /// <summary>
        /// Locking rules are added only when a subclass has supplied their configuration, and the
        /// background MRP acceleration is queued at most once while the shared flag stays set.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // All four settings must be present: a non-empty field list plus the active entry, the
            // source bill type field key and the source entry id field key. If any is missing, no
            // rule is added and LockFieldByConvertRule never runs.
            if (SrcLockField_FieldList.Length > 0 && !string.IsNullOrWhiteSpace(SrcLockField_ActiveEntityKey)
                && !string.IsNullOrWhiteSpace(SrcLockField_SrcBillTypeFieldKey)
                && !string.IsNullOrWhiteSpace(SrcLockField_SrcEntryIdFieldKey))
            {
                // Registers LockFieldByConvertRule on the active entry for the Initialized event,
                // passing through the subclass's precondition and dependency fields unchanged.
                this.View.RuleContainer.AddPluginRule<DynamicObjectView4Model>(
                    this.SrcLockField_ActiveEntityKey, RaiseEventType.Initialized,
                    LockFieldByConvertRule,
                    this.SrcLockField_PreCondition(), this.SrcLockField_DependencyFields);
            }
            // Only the field list and the material field key are checked; the active entry key is
            // not checked because it defaults to "FEntity".
            if (LockMtoNoField_FieldList.Length > 0 && !string.IsNullOrWhiteSpace(LockMtoNoField_MaterialFieldKey))
            {
                this.View.RuleContainer.AddPluginRule<DynamicObjectView4Model>(
                    this.LockMtoNoField_ActiveEntityKey, RaiseEventType.Initialized,
                    LockMtoNoFieldByConvertRule,
                    this.LockMtoNoField_PreCondition(), this.LockMtoNoField_DependencyFields);
            }

            // MFGToolsUtil.IsAcceleratedMfgData is shared static state. It is set to true before
            // the task is queued, so any later initialization skips queueing, and it is set to
            // true again in the completion callback.
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                MFGToolsUtil.IsAcceleratedMfgData = true;
                try
                {
                    MainWorker.QuequeTask(this.Context, () => MrpComputeServiceHelper.AccelerateMrpCompute(this.Context),
                        (result) =>
                        {
                            MFGToolsUtil.IsAcceleratedMfgData = true;
                        });
                }
                catch (AggregateException aggregateEx)
                {
                    // An AggregateException is rethrown as a business exception whose code is a
                    // new sequential GUID and whose message is the first inner exception,
                    // formatted.
                    throw new KDBusinessException(SequentialGuid.NewGuid().ToString(),
                        aggregateEx.InnerExceptions.FirstOrDefault().FormatException());
                }
            }
        }


        /// <summary>
        /// 下推选单前参数处理
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // When the "SelectByBillId" user parameter is true (it defaults to false), nothing
            // below runs and e.SelectedRows is left as the platform supplied it.
            if (!MFGBillUtil.GetUserParam<bool>(View, "SelectByBillId", false))
            {
                //单据下推
                if (e.ConvertOperation == FormOperationEnum.Push && !string.IsNullOrWhiteSpace(PushEnityKey))
                {
                    // Only a push with a non-empty PushEnityKey reaches this point. Because the
                    // default key is empty, entry-level row building stays off until a subclass
                    // overrides it.
                    IList<ListSelectedRow> li = new List<ListSelectedRow>();
                    var entryEntity = View.BusinessInfo.GetEntryEntity(PushEnityKey);
                    if (entryEntity != null)
                    {
                        //根据业务对象分录ID取单据分录Index
                        var selectedRows = ((IDynamicFormView)View).GetControl<EntryGrid>(entryEntity.Key).GetSelectedRows();
                        var entityDataObjs = this.Model.GetEntityDataObject(entryEntity);
                        // The grid selection is used when at least one row is selected and none is
                        // negative; otherwise the else branch pushes every row of the entry.
                        // Example: a selection of {2,0} adds rows 2 and 0 with their entry Ids,
                        // and an empty selection adds all rows.
                        if (selectedRows.Count() > 0 && !selectedRows.Any(x => x < 0))
                        {
                            if (entityDataObjs != null && entityDataObjs.Count > 0)
                            {
                                foreach (int rowIndex in selectedRows)
                                {
                                    var obj = entityDataObjs[rowIndex];
                                    // Each selected row carries the bill Id, the entry Id, the row
                                    // index and the current form id, and is tagged with
                                    // PushEnityKey as its entry entity.
                                    var listSelectedRow = new ListSelectedRow(BillId.ToString(), Convert.ToString(obj["Id"]), rowIndex, View.BusinessInfo.GetForm().Id)
                                    {
                                        EntryEntityKey = PushEnityKey
                                    };
                                    li.Add(listSelectedRow);
                                }
                            }
                        }
                        else
                        {
                            // Fallback path: builds one selected row per entry object, taking its
                            // index from the model rather than from the grid.
                            foreach (var obj in entityDataObjs)
                            {
                                var listSelectedRow = new ListSelectedRow(BillId.ToString(), Convert.ToString(obj["Id"]),
                                    View.Model.GetRowIndex(entryEntity, obj),
                                    View.BusinessInfo.GetForm().Id)
                                {
                                    EntryEntityKey = PushEnityKey
                                };
                                li.Add(listSelectedRow);
                            }
                        }
                        // Rows are ordered by RowKey before being handed back, so the push
                        // receives them in ascending order whatever the click order was.
                        e.SelectedRows = li.OrderBy(o => o.RowKey).ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// 绑定数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // For each entity that has a layout appearance, switches ENTRY-type entry grids to
            // multi-row selection unless IsEntitySupportMultiSel returns false for that entry;
            // this lets several rows be picked for a push.
            foreach (var entity in View.BusinessInfo.Entrys)
            {
                var ap = this.View.LayoutInfo.GetAppearance(entity.Key);
                if (ap != null)
                {
                    //根据分录启禁用控件
                    if (entity is EntryEntity && entity.EntityType == EntityType.ENTRY && IsEntitySupportMultiSel(entity as EntryEntity))
                    {
                        this.View.GetControl<EntryGrid>(entity.Key).SetGridSelectedType(ENUM_GridSelectedType.MultiRow);
                    }
                }
            }
        }
        /// <summary>
        /// 加载数据后处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            string formId = this.View.BillBusinessInfo.GetForm().Id;
            // The plan scheme form is skipped. Every other form reads the IsEnableReserve value of
            // the MFG_PLNParam system parameter and enables or disables its reserve-link bar items
            // from it.
            if (!"PLN_PLANSCHEME".EqualsIgnoreCase(formId))
            {
                //保留参数
                bool IsEnableReserve = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "MFG_PLNParam", "IsEnableReserve", 0));
                //获取单据自动关联保留按钮
                Dictionary<string, List<string>> tags = MFGCommonUtil.GetReserveLinkKeys(formId);
                //开关控制 自动关联保留
                MFGFormBusinessUtil.UpdateReserveEnableByView(View, tags, IsEnableReserve);
            }
        }

        /// <summary>
        /// 菜单点击后，向外部界面抛出事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Forwards the clicked bar item key to a parent tree template form; when there is no
            // such parent, RouteEventToParent does nothing.
            RouteEventToParent(e.BarItemKey, "AfterBarItemClick", e.BarItemKey);
        }

        /// <summary>
        /// 记录当前界面的数据有变动的行数
        /// </summary>
        protected Dictionary<long, bool> DataDirtyTagList { get; set; }

        /// <summary>
        /// An empty string by default, which disables entry-level row building in
        /// OnShowConvertOpForm; a subclass returns the key of the entry to push from.
        /// </summary>
        protected virtual string PushEnityKey
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 每次保存成功后，清空
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            // Clears the dirty tags after each successful save, so only edits made afterwards stay
            // recorded; a null or empty list is left untouched.
            base.AfterSave(e);
            //每次保存成功后，清空
            if (DataDirtyTagList != null && DataDirtyTagList.Count > 0)
            {
                DataDirtyTagList.Clear();
            }
        }

        /// <summary>
        /// 记录数据被修改的行数
        /// </summary>
        /// <param name="field"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        protected virtual void RecordEntityDataDirtyTag(Field field, int row)
        {
            // The dictionary is created lazily on the first recorded edit, so it stays null until
            // then.
            if (DataDirtyTagList == null)
            {
                DataDirtyTagList = new Dictionary<long, bool>();
            }
            // Edits to header fields are ignored; only fields that belong to an entry entity are
            // recorded.
            EntryEntity entryEntity = field.Entity as EntryEntity;
            if (entryEntity != null)
            {
                long pkId = 0;
                // The key is always read from the first ENTRY entity at the given row, whichever
                // entry the field belongs to. Rows whose key is 0 or cannot be parsed, such as
                // unsaved rows, are not recorded. Recording the same key twice just overwrites the
                // same false value.
                if (long.TryParse(View.Model.GetEntryPKValue(this.GetFirstEntityKey(), row).ToString(), out pkId) && pkId > 0)
                {
                    DataDirtyTagList[pkId] = false;
                }
            }
        }

        /// <summary>
        /// 获取第一个单据体数据
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetFirstEntityData()
        {
            // Casts the data-object property named by the first ENTRY entity's EntryName;
            // GetFirstEntityName returns null when the form has no such entity.
            return (DynamicObjectCollection)Model.DataObject[GetFirstEntityName(Model.BusinessInfo)];
        }

        /// <summary>
        /// 获取第一个单据体
        /// </summary>
        /// <param name="subInfo"></param>
        /// <param name="isKey"></param>
        /// <returns></returns>
        private string GetFirstEntity(BusinessInfo subInfo, bool isKey)
        {
            // Walks Entrys in order and returns the first entity whose type is ENTRY, giving its
            // Key when isKey is true and its EntryName otherwise. It returns null if none matches,
            // and the header and sub-entries are passed over.
            foreach (var curEntity in subInfo.Entrys)
            {
                if (curEntity.EntityType == EntityType.ENTRY)
                {
                    return isKey ? curEntity.Key : curEntity.EntryName;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取第一个单据体Key
        /// </summary>
        /// <returns></returns>
        protected string GetFirstEntityKey()
        {
            return GetFirstEntityKey(View.BusinessInfo);
        }

        /// <summary>
        /// 获取第一个单据体Name
        /// </summary>
        /// <returns></returns>
        protected string GetFirstEntityName()
        {
            return GetFirstEntityName(View.BusinessInfo);
        }

        protected string GetFirstEntityKey(BusinessInfo subInfo)
        {
            return GetFirstEntity(subInfo, true);
        }

        protected string GetFirstEntityName(BusinessInfo subInfo)
        {
            return GetFirstEntity(subInfo, false);
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        /// <param name="baseData">版本方案</param>
        /// <returns></returns>
        protected bool IsUseabled(DynamicObject baseData)
        {
            // A missing base-data object counts as unusable.
            if (baseData == null)
                return false;
            // Usable only when ForbidStatus is not 'B' and DocumentStatus is exactly 'C'; missing
            // properties read as '\0' and so fail the status test. Example: 'A' and 'C' return
            // true, while 'A' and 'B' return false.
            if (baseData.GetDynamicObjectItemValue<char>(ORMFIELDKEY_FORBIDSTATUS, '\0') == 'B'
                || baseData.GetDynamicObjectItemValue<char>(ORMFIELDKEY_DOCUMENTSTATUS, '\0') != 'C')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 提供个公共方法可一键关闭所有主菜单
        /// </summary>
        protected void SetAllMainBarItemEnable(bool isEnable = false)
        {
            // Enables or disables every bar item in the form's main menu layout together, skipping
            // items that have no runtime control. Calling it with no argument disables them all.
            foreach (var barItem in View.LayoutInfo.GetFormAppearance().Menu.GetAllBarItems())
            {
                var ctl = View.GetMainBarItem(barItem.Key);
                if (ctl != null)
                {
                    ctl.Enabled = isEnable;
                }
            }
        }

        /// <summary>
        /// 控制功能菜单显示
        /// </summary>
        /// <param name="visible"></param>
        protected void SetAllMainBarItemVisible(bool visible = false)
        {
            // Shows or hides every bar item in the form's main menu layout, skipping items without
            // a control; the default argument hides them.
            foreach (var barItem in View.LayoutInfo.GetFormAppearance().Menu.GetAllBarItems())
            {
                var ctl = View.GetMainBarItem(barItem.Key);
                if (ctl != null)
                {
                    ctl.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Adds one new row only when the last row's mainKey field has a value, so filling the last
        /// row adds an empty row after it. Example: with 3 rows and row 2 filled, a 4th row is
        /// created; if row 2 is empty, nothing is added.
        /// </summary>
        protected void AutoCreateNewRow(string entryKey, string mainKey)
        {
            int rc = View.Model.GetEntryRowCount(entryKey) - 1;
            if (MFGBillUtil.GetValue<object>(View.Model, mainKey, rc, null) != null)
            {
                this.Model.CreateNewEntryRow(entryKey);
            }
        }

        /// <summary>
        /// 异步方式设置多业务组织字段过滤范围
        /// </summary>
        /// <param name="ownerTypeKey"></param>
        /// <param name="ownerKey"></param>
        /// <param name="brTypePk"></param>
        /// <param name="isPositive"></param>
        /// <returns></returns>
        protected bool GetOwnerFilterStr(string ownerTypeKey, string orgKey, long brTypePk, out string filter, bool isPositive = false, int row = -1)
        {
            // Returns false with a null filter when the owner type is not BD_OwnerOrg, and true
            // after an advisory message when the organization field is empty. Otherwise it returns
            // true with a null filter when no related organizations are found, or false with an
            // organization-id filter when some are.
            filter = null;
            if (!MFGBillUtil.GetValue<string>(Model, ownerTypeKey, row, null).EqualsIgnoreCase("BD_OwnerOrg"))
            {
                return false;
            }

            var org = MFGBillUtil.GetValue<DynamicObject>(Model, orgKey, row, null);
            if (org == null || org.GetDynamicObjectItemValue<long>("Id", 0) <= 0)
            {
                Field field = View.BillBusinessInfo.GetField(orgKey);
                // Names the empty field in the advisory message; filter stays null and true is
                // returned so the caller sees no restricting filter.
                View.ShowMessage(string.Format(ResManager.LoadKDString("请先录入{0}的内容！", "015065000002522", SubSystemType.MFG), field.Name), MessageBoxType.Advise);
                return true;
            }
            bool filterAll = true;
            long orgId = Convert.ToInt64(org["Id"]);
            string posString = isPositive ? "1" : "2";
            // The cache key joins the org id, the relation type and the direction flag; for
            // example org 100041, type 5, positive gives "100041|5|1". Cached results, including
            // the no-related-org case, skip the service call on later lookups.
            string key = $"{orgId}|{brTypePk}|{posString}";
            if (OwnerFilterMaps.TryGetValue(key, out Tuple<bool, string> temp))
            {
                filterAll = temp.Item1;
                filter = temp.Item2;
                return filterAll;
            }
            // Configures the relation type, the direction ("1" for positive, "2" otherwise) and a
            // fixed list of organization function codes before the related organizations are
            // queried.
            OrgField orgField = new OrgField();
            orgField.OrgBizRel = brTypePk.ToString();
            orgField.OrgBizRelWay = posString;
            orgField.OrgFuncs = "107,101,108,104,103,102,106,105";
            var org2orgList = OrganizationServiceHelper.GetOrgs(this.Context, orgField, this.View.BillBusinessInfo, orgId, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (org2orgList != null && org2orgList.Count() > 0)
            {
                filterAll = false;
                // Builds an IN clause over the related ids; for example ids 1 and 7 give "
                // t0.forgid in (1,7)".
                filter = string.Format(" t0.forgid in ({0})", string.Join(",", org2orgList.Select(w => w.GetDynamicObjectItemValue<long>("Id", 0)).ToList()));
            }
            // Stores the result whether or not related organizations were found, so an empty
            // result is remembered too and the service is not asked again for the same key.
            OwnerFilterMaps[key] = new Tuple<bool, string>(filterAll, filter);
            return filterAll;
        }

        /// <summary>
        /// 设置归属组织默认值
        /// </summary>
        /// <param name="brTypePk"></param>
        /// <param name="isPositive"></param>
        /// <param name="ownerTypeKey"></param>
        /// <param name="ownerKey"></param>
        protected void SetOwnerDefValue(string ownerTypeKey, string ownerKey, long brTypePk, bool isPositive = false)
        {
            // Uses the bill's main organization field at header level (row -1) as the source
            // organization.
            SetOwnerDefValue(View.BillBusinessInfo.MainOrgField.Key, -1, ownerTypeKey, ownerKey, brTypePk, isPositive);
        }

        /// <summary>
        /// 设置归属组织默认值
        /// </summary>
        /// <param name="orgFieldName"></param>
        /// <param name="rowIndex"></param>
        /// <param name="brTypePk"></param>
        /// <param name="isPositive"></param>
        /// <param name="ownerTypeKey"></param>
        /// <param name="ownerKey"></param>
        protected void SetOwnerDefValue(string orgFieldName, int rowIndex, string ownerTypeKey, string ownerKey, long brTypePk, bool isPositive = false)
        {
            // Acts only when the organization has a value, the owner is still empty and the owner
            // type is BD_OwnerOrg, so an owner that is already filled is never overwritten.
            long orgValue = MFGBillUtil.GetValue<long>(View.Model, orgFieldName, rowIndex);
            string ownerType = MFGBillUtil.GetValue<string>(View.Model, ownerTypeKey, rowIndex);
            long ownerValue = MFGBillUtil.GetValue<long>(View.Model, ownerKey, rowIndex);
            if (orgValue <= 0 || ownerValue > 0 || !ownerType.EqualsIgnoreCase("BD_OwnerOrg"))
            {
                return;
            }
            // The owner first defaults to the organization itself. It is replaced by the first
            // related organization only when that one is a business organization with
            // DocumentStatus "C" and ForbidStatus "A". Example: org 10 related to [20] where 20
            // qualifies gives owner 20; if 20 is forbidden, the owner stays 10.
            ownerValue = orgValue;
            object[] parentOrgs = OrganizationServiceHelper.GetOrgByBizRelationship(this.Context, orgValue, brTypePk, isPositive, true);
            if (parentOrgs != null && parentOrgs.Length > 0)
            {
                Organization parentOrg = ReadOrgInfoByOrgId(this.Context, Convert.ToInt64(parentOrgs[0]));
                if (parentOrg.IsBusinessOrg)
                {
                    if (parentOrg.DocumentStatus == 'C'.ToString())
                    {
                        if (parentOrg.ForbidStatus == 'A'.ToString())
                        {
                            ownerValue = parentOrg.Id;
                        }
                    }
                }
            }
            Model.SetValue(ownerKey, ownerValue, rowIndex);
        }

        /// <summary>
        /// 加载组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        private Organization ReadOrgInfoByOrgId(Context ctx, long orgId)
        {
            // Loads ORG_Organizations with the selected columns, filtered on FOrgID, and wraps the
            // first match in an Organization; returns null when no row is found.
            Organization ret = null;
            List<SelectorItemInfo> sic = new List<SelectorItemInfo>();
            sic.Add(new SelectorItemInfo("FOrgID"));   //组织内码
            sic.Add(new SelectorItemInfo("FNumber"));  //编码
            sic.Add(new SelectorItemInfo("FName"));    //名称
            sic.Add(new SelectorItemInfo("FOrgFunctions"));   //职能组织
            sic.Add(new SelectorItemInfo("FACCTORGTYPE"));    //核算组织
            sic.Add(new SelectorItemInfo("FDOCUMENTSTATUS")); //状态
            sic.Add(new SelectorItemInfo("FIsBusinessOrg"));  //是否业务组织
            sic.Add(new SelectorItemInfo("FIsAccountOrg"));   //是否核算组织
            sic.Add(new SelectorItemInfo("FForbidStatus"));   //禁用状态

            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem orgFilter = new OQLFilterHeadEntityItem();
            orgFilter.FilterString = string.Format(" FOrgID={0}", orgId);
            filter.Add(orgFilter);

            DynamicObject[] orgs = BusinessDataServiceHelper.Load(ctx, "ORG_Organizations", sic, filter);
            if (orgs.Count() > 0)
            {
                ret = new Organization(orgs[0]);
            }
            return ret;
        }

        /// <summary>
        /// 根据库存类型获取过滤字符串
        /// </summary>
        /// <param name="eRow"></param>
        /// <param name="stockKey"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected bool GetStockStatusFilterStr(int eRow, string stockKey, out string filter)
        {
            // Returns false with the filter "FType in (...)" built from the stock's
            // StockStatusType reference value; for example a value of "0,1" gives "FType in
            // (0,1)". When the stock field is empty, it returns true after an advisory message and
            // leaves filter null.
            filter = null;
            bool result = false;
            DynamicObject myStock = MFGBillUtil.GetValue<DynamicObject>(Model, stockKey, eRow, null);
            var baseDataField = (BaseDataField)View.BillBusinessInfo.GetField(stockKey);
            if (myStock != null)
            {
                string stockStatusTypes = baseDataField.GetRefPropertyValue2(myStock, "StockStatusType").ToString();
                filter = string.Format("FType in ({0})", stockStatusTypes);
            }
            else
            {
                result = true;
                View.ShowMessage(string.Format(ResManager.LoadKDString("请先录入{0}的内容", "015065000002523", SubSystemType.MFG), baseDataField.Name), MessageBoxType.Advise);
            }
            return result;
        }

        /// <summary>
        /// 设置拥有者对应的币别
        /// </summary>
        /// <param name="ownerTypeKey"></param>
        /// <param name="ownerIdKey"></param>
        /// <param name="curridKey"></param>
        protected void SetCurrId(string ownerTypeKey, string ownerIdKey, string curridKey)
        {
            // The currency is always written: it becomes the owner organization's default currency
            // when the owner type is BD_OwnerOrg and the owner id is positive, and 0 in every
            // other case, which clears any earlier value.
            long currid = 0;
            if (MFGBillUtil.GetValue<string>(Model, ownerTypeKey, -1, null).EqualsIgnoreCase("BD_OwnerOrg"))
            {
                long orgId = MFGBillUtil.GetValue<long>(View.Model, ownerIdKey, -1);
                if (orgId > 0)
                {
                    currid = MFGServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(this.Context, orgId);
                }
            }
            Model.SetValue(curridKey, currid);
        }

        /// <summary>
        /// 设置库存组织对应的本位币
        /// </summary>
        /// <param name="stockOrgIdKey"></param>
        /// <param name="curridKey"></param>
        protected void SetCurrId(string stockOrgIdKey, string curridKey)
        {
            // Writes the stock organization's default currency, or 0 when no organization is set,
            // so the previous currency is always replaced.
            long currid = 0;
            long orgId = MFGBillUtil.GetValue<long>(View.Model, stockOrgIdKey, -1);
            if (orgId > 0)
            {
                currid = MFGServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(this.Context, orgId);
            }
            Model.SetValue(curridKey, currid);
        }

        /// <summary>
        /// Collects positive, parseable entry primary keys first. Only when there are none does it
        /// fall back to bill primary keys. It returns false only when that fallback finds at least
        /// one key, and true otherwise, including for null or empty input. Example: entry keys "0"
        /// and "" with bill key "12" give [12] and false.
        /// </summary>
        protected bool GetSelectRowsKeyList(IEnumerable<ListSelectedRow> selectedRows, out List<long> lstKeyId)
        {
            bool IsSelectByBillId = true;
            lstKeyId = new List<long>();

            if (selectedRows != null && selectedRows.Count() > 0)
            {
                lstKeyId = selectedRows.Where(w =>
                {
                    long pk = 0;
                    return Int64.TryParse(w.EntryPrimaryKeyValue, out pk) && pk > 0;
                }).Select(k => Convert.ToInt64(k.EntryPrimaryKeyValue)).ToList();
                if (lstKeyId.Count <= 0)
                {
                    lstKeyId = selectedRows.Where(w =>
                    {
                        long pk = 0;
                        return Int64.TryParse(w.PrimaryKeyValue, out pk) && pk > 0;
                    }).Select(k => Convert.ToInt64(k.PrimaryKeyValue)).ToList();
                    if (lstKeyId.Count > 0)
                    {
                        IsSelectByBillId = false;
                    }
                }


            }
            return IsSelectByBillId;
        }

        /// <summary>
        /// With IsSelectByBillId, every row's bill key is taken and the result is false if there is
        /// any row. Otherwise only rows whose entry key matches EntityKey (ignoring case) or is
        /// blank are used. Each contributes its entry key (setting true) or, when that is empty and
        /// the entry key is blank, its bill key (setting false), so the last contributing row
        /// decides the result. Empty input returns true with an empty list.
        /// </summary>
        protected bool GetSelectRowsKeyOrBill(IEnumerable<ListSelectedRow> selectedRows, string EntityKey, bool IsSelectByBillId, out List<long> lstKeyId)
        {
            bool IsSelectByEntry = true;
            lstKeyId = new List<long>();

            if (selectedRows != null && selectedRows.Count() > 0)
            {
                List<ListSelectedRow> lstRows = new List<ListSelectedRow>();

                // 如果选择了单据的行，那么全部参照单据，否则参照相应单据体的行
                if (IsSelectByBillId)
                {
                    lstRows = selectedRows.ToList();

                    foreach (var row in lstRows)
                    {
                        lstKeyId.Add(Convert.ToInt64(row.PrimaryKeyValue));
                        IsSelectByEntry = false;
                    }
                }
                else
                {
                    lstRows = selectedRows.Where(x => ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.EntryEntityKey) || x.EntryEntityKey.ToUpperInvariant().EqualsIgnoreCase(EntityKey)).ToList();

                    foreach (var row in lstRows)
                    {
                        if (!StringUtils.IsEmpty(row.EntryPrimaryKeyValue))
                        {
                            lstKeyId.Add(Convert.ToInt64(row.EntryPrimaryKeyValue));
                            IsSelectByEntry = true;
                        }
                        else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(row.EntryEntityKey))
                        {
                            lstKeyId.Add(Convert.ToInt64(row.PrimaryKeyValue));
                            IsSelectByEntry = false;
                        }
                    }
                }

            }
            return IsSelectByEntry;
        }

        /// <summary>
        /// 获取新增分录行号
        /// </summary>
        /// <param name="curRow"></param>
        /// <param name="fullCount"></param>
        /// <returns></returns>
        protected int[] NewIndex(int curRow, int fullCount)
        {
            // Returns a [start, end] pair: [curRow, curRow+1] for a valid row, or [0, fullCount]
            // when curRow is negative. Example: 3 gives [3,4], and -1 with 5 rows gives [0,5].
            var newIndex = new int[2];
            newIndex[0] = curRow;
            newIndex[1] = newIndex[0] + 1;
            if (curRow < 0)
            {
                newIndex[0] = 0;
                newIndex[1] = fullCount;
            }
            return newIndex;
        }

        /// <summary>
        /// sql中加入条件
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected string SqlAppendAnd(string sql, string filter)
        {
            // A blank filter returns sql unchanged; otherwise the filter is appended with " AND ",
            // or on its own when sql is blank. Example: "a=1" and "b=2" give "a=1 AND b=2", and ""
            // and "b=2" give "b=2".
            if (string.IsNullOrWhiteSpace(filter))
            {
                return sql;
            }
            return sql + (string.IsNullOrWhiteSpace(sql) ? "" : " AND ") + filter;
        }

        #region 外部编辑器,有特殊需要才使用

        /// <summary>
        /// 向外部界面抛出事件
        /// </summary>
        protected void RouteEventToParent(string key, string eventName, string eventArgs)
        {
            // Fires only when the parent form is the MFG_TreeDFormTemplate form, passing the key,
            // event name and arguments to the parent's CustomEvents; in every other case nothing
            // happens.
            if (this.View.ParentFormView != null
                && this.View.ParentFormView.BillBusinessInfo.GetForm().Id == "MFG_TreeDFormTemplate")
            {
                (this.View.ParentFormView as IDynamicFormViewService).CustomEvents(key, eventName, eventArgs);
            }
        }
        #endregion

        #region 锁定字段 - 上游穿透单据

        /// <summary>
        /// 锁定字段 - 根据上游穿透类单据追溯
        /// 仅生产订单、标准工时卡片、物料清单
        /// </summary>
        protected virtual string LockMtoNoField_MaterialFieldKey
        {
            // Empty by default, which keeps OnInitialize from registering the MTO-number locking
            // rule.
            get { return string.Empty; }
        }

        /// <summary>
        /// 锁定字段 - 根据上游的穿透类单据控制
        /// </summary>
        protected virtual string[] LockMtoNoField_FieldList
        {
            // An empty list by default, which also keeps the MTO-number locking rule from being
            // registered.
            get { return new string[0]; }
        }

        /// <summary>
        /// 关联字段 - 用于关联触发
        /// </summary>
        protected virtual string[] LockMtoNoField_DependencyFields
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// 锁定字段 - 关联分录
        /// </summary>
        protected virtual string LockMtoNoField_ActiveEntityKey
        {
            // Entry whose rows the MTO-number locking rule is attached to.
            get { return "FEntity"; }
        }

        /// <summary>
        /// 锁定字段的前提条件
        /// </summary>
        /// <returns></returns>
        protected virtual Predicate<DynamicObjectView4Model> LockMtoNoField_PreCondition()
        {
            // Null by default; whatever this returns is passed straight to the rule registration
            // in OnInitialize.
            return null;
        }

        /// <summary>
        /// 根据上游穿透类单据锁定字段
        /// </summary>
        protected virtual void LockMtoNoFieldByConvertRule<V>(IDynamicFormView view, IEnumerable<V> rows)
            where V : DynamicObjectView4Model
        {
            // An empty batch returns before the service is built, so nothing is loaded for it.
            if (rows.IsEmpty())
            {
                return;
            }
            // The service is built once per plug-in instance from the material field key and field
            // list, then reused for every later batch; changing those properties after the first
            // run has no effect.
            if (lockMtoNoFieldByConvertRule == null)
            {
                lockMtoNoFieldByConvertRule = MFGFormBusinessUtil.GetLockMtoNoFieldEntityServiceRule(View.Context, LockMtoNoField_MaterialFieldKey, LockMtoNoField_FieldList);
            }
            MFGFormBusinessServiceUtil.InvokeService<V>(View, lockMtoNoFieldByConvertRule, rows);
        }
        #endregion

        #region 锁定字段 - 上游单据

        /// <summary>
        /// 锁定字段 - 根据上游单据锁字段
        /// 只控制上游单据FBillTypeID需要为固定单据类型的，
        /// 且与上游单据关联为逆向引用的字段
        /// 如工序计划单的生产订单工序、工序备料单的生产订单BOM...
        /// </summary>
        protected virtual bool SrcLockField_IsSrcBillTypeFix
        {
            // When false, SrcLockField_SrcBillTypeFieldKey names a field holding each row's source
            // form id. When true, GetSrcFlexKey uses the key string itself as the source form id.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 锁定字段 - 关联分录
        /// </summary>
        protected virtual string SrcLockField_ActiveEntityKey
        {
            get { return "FEntity"; }
        }

        /// <summary>
        /// 锁定字段 - 单据类型字段
        /// </summary>
        protected virtual string SrcLockField_SrcBillTypeFieldKey
        {
            // Empty by default; OnInitialize needs this to be non-empty before it registers the
            // source locking rule.
            get { return string.Empty; }
        }

        /// <summary>
        /// 锁定字段 - 源单分录内码字段
        /// </summary>
        protected virtual string SrcLockField_SrcEntryIdFieldKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 锁定字段 - 根据上游单据的关联单据字段，用于控制其字段
        /// </summary>
        protected virtual string[] SrcLockField_FieldList
        {
            // An empty list by default, which keeps the source locking rule from being registered.
            get { return new string[0]; }
        }

        /// <summary>
        /// 关联字段 - 用于关联触发
        /// </summary>
        protected virtual string[] SrcLockField_DependencyFields
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// 锁定字段的前提条件
        /// </summary>
        /// <returns></returns>
        protected virtual Predicate<DynamicObjectView4Model> SrcLockField_PreCondition()
        {
            // A null precondition makes CheckPreCondition accept every row and is also passed
            // as-is to the rule registration.
            return null;
        }

        /// <summary>
        /// 根据上游单据锁定字段
        /// </summary>
        protected virtual void LockFieldByConvertRule<V>(IDynamicFormView view, IEnumerable<V> rows)
            where V : DynamicObjectView4Model
        {
            if (rows.IsEmpty())
            {
                return;
            }
            // Built once per plug-in instance from the SrcLockField_* settings and reused; later
            // changes to those settings are not picked up.
            if (lockFieldByConvertRule == null)
            {
                lockFieldByConvertRule = MFGFormBusinessUtil.GetLockFieldEntityServiceRule(View.Context, SrcLockField_IsSrcBillTypeFix, SrcLockField_SrcBillTypeFieldKey, SrcLockField_SrcEntryIdFieldKey, SrcLockField_FieldList);

            }
            MFGFormBusinessServiceUtil.InvokeService<V>(View, lockFieldByConvertRule, rows);
        }

        #endregion

        #region 源单调用灵活域过滤

        /// <summary>
        /// 灵活域下拉前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            // Runs the source-data step before the affect-plan step. Both only fill cached state
            // that OnQueryFlexFieldState reads while the popup is open.
            base.BeforeFlexSelect(e);
            BeforeFlexSelect_BySrcData(e);
            BeforeFlexSelect_AffectPlan(e);
        }

        /// <summary>
        /// 灵活域关闭前事件，清空缓存的灵活域信息
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexClosed(BeforeClosedEventArgs e)
        {
            base.BeforeFlexClosed(e);
            // Clears the cached flex details and affect-plan keys so the next popup does not
            // compare against values from the previous one.
            SrcFlexDetailInfo = null;
            CurFlexDetailInfo = null;
            AffectPlanAuxPty = null;
        }

        /// <summary>
        /// 灵活域字段状态查询事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryFlexFieldState(OnQueryFlexFieldStateEventArgs e)
        {
            // Either step may set Enabled to false; neither sets it back to true, so one lock from
            // either step is enough to disable an item.
            base.OnQueryFlexFieldState(e);
            OnQueryFlexFieldState_BySrcData(e);
            OnQueryFlexFieldState_AffectPlan(e);
        }

        /// <summary>
        ///  上游单据字段标识集合（需要过滤单据体上字段标识集合），需要处理前缀为FF..FF的复杂项目
        /// </summary>
        protected virtual List<string> SrcLockField_FlexField
        {
            // An empty list by default, which turns source-based flex locking off in both flex
            // events.
            get { return new List<string>(); }
        }
        /// <summary>
        /// 源单灵活域详情
        /// </summary>
        private DynamicObject SrcFlexDetailInfo { get; set; }
        /// <summary>
        /// 当前灵活域详情
        /// </summary>
        private DynamicObject CurFlexDetailInfo { get; set; }
        /// <summary>
        /// 获取源字段灵活域的主键ID
        /// </summary>
        /// <param name="flexFiledKey">当前字符标识</param>
        /// <param name="row">当前字符标识</param>
        /// <returns></returns>
        private long GetSrcFlexKey(string flexFiledKey, int row)
        {
            // The source form id comes either from the fixed key or from the row's bill type
            // field. The current row's source entry id and the flex group field are sent to the
            // service, which also returns the field map through the ref argument. The result is
            // the source flex id read from the mapped source field, or 0 when no source data comes
            // back.
            string srcTableId = SrcLockField_IsSrcBillTypeFix ? SrcLockField_SrcBillTypeFieldKey : MFGBillUtil.GetValue<string>(Model, SrcLockField_SrcBillTypeFieldKey, row);
            string curTableId = this.View.BillBusinessInfo.GetForm().Id;
            long curId = MFGBillUtil.GetValue<long>(Model, SrcLockField_SrcEntryIdFieldKey, row);
            RelatedFlexGroupField relatedFlexGroupField = (RelatedFlexGroupField)View.BillBusinessInfo.GetField(flexFiledKey);
            //根据字段映射获取

            List<FieldMapElement> mapList = null;
            DynamicObject srcAuxData = MFGServiceHelper.GetSourceAuxDataByPolicy(View.Context, srcTableId, curTableId, new List<long>() { curId }, relatedFlexGroupField, ref mapList).FirstOrDefault();
            if (srcAuxData == null)
                return 0;
            FieldMapElement m = mapList.Where(p => p.TargetFieldKey == flexFiledKey).FirstOrDefault();
            return srcAuxData.GetDynamicObjectItemValue<long>(m.SourceFieldKey, 0);
        }

        /// <summary>
        /// 灵活域下拉事件前判断-用于处理源头锁定
        /// </summary>
        /// <param name="e"></param>
        protected void BeforeFlexSelect_BySrcData(BeforeFlexSelectEventArgs e)
        {
            //需要控制的字段集合为空 || 需要检查的满足条件行为空  ||源数据字段不需要控制 || 不满足条件
            if (SrcLockField_FlexField == null || SrcLockField_FlexField.Count() <= 0 || !SrcLockField_FlexField.Contains(e.FieldKey) || !CheckPreCondition(e.Row))
            {
                return;
            }
            // When the row has no flex value yet, the cached details are left as they are, so
            // OnQueryFlexFieldState may find them null and lock nothing.
            DynamicObject flexInfo = MFGBillUtil.GetValue<DynamicObject>(View.Model, e.FieldKey, e.Row);
            if (flexInfo == null)
            {
                return;
            }
            long curFlexId = flexInfo.GetDynamicObjectItemValue<long>("Id", 0);
            long srcFlexId = GetSrcFlexKey(e.FieldKey, e.Row);
            if (srcFlexId < 0)
            {
                return;
            }
            //获取源灵活域详情以及本身灵活域详情
            DynamicObjectCollection objs = BDFlexServiceHelper.GetFlexsItemDetail(this.View.Context, new List<long>() { srcFlexId, curFlexId });

            SrcFlexDetailInfo = objs.Where(w => w.GetDynamicObjectItemValue<long>("fid", 0) == srcFlexId).FirstOrDefault();
            CurFlexDetailInfo = objs.Where(w => w.GetDynamicObjectItemValue<long>("fid", 0) == curFlexId).FirstOrDefault();
        }
        /// <summary>
        /// 灵活域可以修改前置控制-用于处理源头锁定
        /// </summary>
        /// <param name="e"></param>
        private void OnQueryFlexFieldState_BySrcData(OnQueryFlexFieldStateEventArgs e)
        {
            //需要控制的字段集合为空 || 源数据字段不需要控制 || 源灵活域或当前灵活域为空 || 不满足条件
            if (SrcLockField_FlexField == null || SrcLockField_FlexField.Count() <= 0 ||
                !SrcLockField_FlexField.Contains(e.Field.Key) || SrcFlexDetailInfo == null || CurFlexDetailInfo == null || !CheckPreCondition(e.Row))
            {
                return;
            }
            // Compares items by FieldName. An item is locked only when the current value is set,
            // is not its type's default, and equals the source value. Example: current 5 and
            // source 5 is disabled; current 0 stays editable; current 5 and source 6 stays
            // editable.
            object curFlexValue = CurFlexDetailInfo.GetDynamicObjectItemValue<object>(e.FieldName, null);
            //在本字段是有值且不等于默认最小值情况下-才进行比较
            if (curFlexValue != null && !curFlexValue.GetType().EqualsObjects(curFlexValue, curFlexValue.GetType().DefaultForType()))
            {
                object srcFlexValue = SrcFlexDetailInfo.GetDynamicObjectItemValue<object>(e.FieldName, null);
                if (object.Equals(curFlexValue, srcFlexValue))
                {
                    //若相等禁用相应属性字段
                    e.Enabled = false;
                }
            }
        }
        /// <summary>
        /// 检查前置条件
        /// </summary>
        private bool CheckPreCondition(int row)
        {
            //检查前置规则条件
            var preCondition = this.SrcLockField_PreCondition();
            // The precondition is evaluated on the first entry's data object at the given row,
            // wrapped in a DynamicObjectView4Model.
            if (preCondition != null && !preCondition.Invoke(new DynamicObjectView4Model(GetFirstEntityData()[row])))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 灵活域中影响计划维度控制
        /// <summary>
        ///  影响计划辅助属性集合（需要过滤单据体上字段标识集合），需要处理前缀为FF..FF的复杂项目
        /// </summary>
        protected virtual List<string> SrcLockField_ByAffectPlan_FlexField
        {
            // An empty list by default, which turns the affect-plan flex locking off.
            get { return new List<string>(); }
        }

        /// <summary>
        /// 影响计划辅助属性标识集合-用于云车间灵活域可编辑判断
        /// </summary>
        public List<string> AffectPlanAuxPty { get; set; }

        /// <summary>
        /// 灵活域下拉事件前判断-用于处理源头锁定
        /// </summary>
        /// <param name="e"></param>
        protected void BeforeFlexSelect_AffectPlan(BeforeFlexSelectEventArgs e)
        {
            //需要控制的字段集合为空 || 需要检查的满足条件行为空  ||源数据字段不需要控制 ||
            if (SrcLockField_ByAffectPlan_FlexField == null || SrcLockField_ByAffectPlan_FlexField.IsEmpty() || !(SrcLockField_ByAffectPlan_FlexField.Contains(e.FieldKey)))
            {
                return;
            }
            // Reads the material through the flex group's related base-data field and collects
            // "FF" plus the aux property id for each aux property that affects planning. Example:
            // ids 100 and 200, where only 200 affects planning, give ["FF200"].
            RelatedFlexGroupField relatedFlexGroupField = (RelatedFlexGroupField)View.BillBusinessInfo.GetField(e.FieldKey);
            //物料基本Id值
            var flexInfo = MFGBillUtil.GetValue<DynamicObject>(View.Model, relatedFlexGroupField.RelatedBaseDataFlexGroupField, e.Row);
            MaterialView materialView = new MaterialView(flexInfo);
            //辅助属性影响计划的字段项集合
            AffectPlanAuxPty = materialView.MaterialAuxPtyList.Where(w => w.IsAffectPlan).Select(p => "FF" + p.AuxPropertyId_Id).ToList();
        }

        /// <summary>
        /// 灵活域可以修改前置控制-用于处理影响计划
        /// </summary>
        /// <param name="e"></param>
        private void OnQueryFlexFieldState_AffectPlan(OnQueryFlexFieldStateEventArgs e)
        {
            //需要控制的字段集合为空 || 源数据字段不需要控制
            if (SrcLockField_ByAffectPlan_FlexField == null || SrcLockField_ByAffectPlan_FlexField.IsEmpty() || !(SrcLockField_ByAffectPlan_FlexField.Contains(e.Field.Key)))
            {
                // Fields not configured for affect-plan locking are left as the earlier steps set
                // them.
                return;
            }
            //若是影响计划集合不为空且包含
            if (!AffectPlanAuxPty.IsEmpty() && AffectPlanAuxPty.Contains(e.FieldName))
            {
                //禁用相应属性字段
                e.Enabled = false;
            }
        }
        #endregion


        /// <summary>
        /// 每个框实体业务组织过滤条件-缓存
        /// </summary>
        protected Dictionary<string, Tuple<bool, string>> OwnerFilterMaps = new Dictionary<string, Tuple<bool, string>>();
    }
}
