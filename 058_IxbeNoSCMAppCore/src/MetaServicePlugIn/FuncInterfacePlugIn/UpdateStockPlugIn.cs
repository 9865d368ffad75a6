/*
 * Keeps the rows of T_BAS_UPDATESTOCKSETTING in step with the update-stock business services
 * configured on a form's Save, Delete, Audit, UnAudit, Cancel and UnCancel operations whenever
 * that form's metadata is saved. Check runs before the save: it gathers the services per operation
 * with SearchServiceMeta, turns each into an UpdateStockSetting with BuildSettingObjectBatch, and
 * validates the set with the CheckList rules, cancelling the save when any message is collected.
 * AfterSave repeats the gathering and then renames, clears or merges the stored rows for the form.
 * Both entry points key everything by GetMetaRealFormId, so extension forms share their base
 * form's rows, and both skip PUR_ReceiveBill entirely.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ServicePlugIn;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.BD.Common.BusinessEntity;

namespace IxbeNo.SCM.App.Core.MetaServicePlugIn.FuncInterfacePlugIn
{
    /// <summary>
    /// Holds no state beyond the six operation codes below, which the search, grouping and
    /// cross-operation checks all share.
    /// </summary>
    public class UpdateStockPlugIn : AbstractFuncInterfacePlugIn
    {
        /// <summary>
        /// These codes are matched case-insensitively in OperationCanWithUpdateStock but used as
        /// exact dictionary keys in AssortSetting and the CheckList methods.
        /// </summary>
        string Operator_Save = "Save";
        string Operator_Delete = "Delete";
        string Operator_Audit = "Audit";
        string Operator_UnAudit = "UnAudit";
        string Operator_Cancel = "Cancel";
        string Operator_UnCancel = "UnCancel";

        #region override method of AbstractFuncInterfacePlugIn

        /// <summary>
        /// Answers true only when at least one of the six watched operations carries an
        /// UpdateStockBusinessServiceMeta, because SearchServiceMeta leaves out operations that
        /// have none.
        /// </summary>
        public override bool MustImplementFuncInterface(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            FormMetadata form = metadata as FormMetadata;
            BusinessInfo info = form.BusinessInfo;
            Dictionary<string, List<UpdateStockBusinessServiceMeta>> serviceDictionary = this.SearchServiceMeta(info.GetForm());
            if (serviceDictionary.Count > 0)
            {
                return true;
            }
            return false;
        }

        public override bool Check(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            List<string> messageList = new List<string>();
            // Every failure is gathered into messageList and handed to CheckResultProcess, which
            // turns a non-empty list into a cancelled save with one error row per message.
            if(null == metadata|| (!(metadata is FormMetadata)))
            {
                messageList.Add(ResManager.LoadKDString("需要检查的业务对象为null或者不是业务单据!", "004001030001834", SubSystemType.SCM, new object[0]));
                return this.CheckResultProcess(eventArgs, messageList);
            }
            FormMetadata form = metadata as FormMetadata;
            BusinessInfo info = form.BusinessInfo;
            string formId = GetMetaRealFormId(form);
            // PUR_ReceiveBill passes without any check, matching AfterSave, which also writes
            // nothing for it.
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_ReceiveBill"))
            {
                return true;
            }
            // An empty dictionary means none of the six operations has an update-stock service,
            // which is reported as an error rather than accepted.
            Dictionary<string, List<UpdateStockBusinessServiceMeta>> serviceDictionary = this.SearchServiceMeta(info.GetForm());
            if(serviceDictionary.Count == 0)
            {
                messageList.Add(ResManager.LoadKDString("申明了具有更新库存功能特性，但是在操作上未配置更新库存服务！", "004001030003883", SubSystemType.SCM, new object[0]));
                return this.CheckResultProcess(eventArgs, messageList);
            }
            // Settings built here are held only in memory for validation; nothing is written to
            // the database during Check.
            List<UpdateStockSetting> settingList = this.BuildSettingObjectBatch(info, formId, serviceDictionary);
            this.CheckSetting(eventArgs, settingList, ref messageList);
            return this.CheckResultProcess(eventArgs, messageList);
        }

        /// <summary>
        /// Returns the form's own Id, except for extension metadata, where FirstNonExtendObjectID
        /// is used so settings are stored and looked up under the base form rather than the
        /// extension.
        /// </summary>
        private string GetMetaRealFormId(FormMetadata meta)
        {
            string formId = meta.BusinessInfo.GetForm().Id;
            if (meta.DevType == Enu_DevType.Extend)
            {
                formId = meta.FirstNonExtendObjectID;
            }
            return formId;
        }

        /// <summary>
        /// Runs after the metadata is stored and brings the settings table into line with what the
        /// form now declares, in three steps: rename, then either clear or merge.
        /// </summary>
        public override void AfterSave(AfterSaveMetadataArgs args)
        {
            FormMetadata formMetadata = args.Metadata as FormMetadata;
            BusinessInfo info = formMetadata.BusinessInfo;
            string formID = GetMetaRealFormId(formMetadata);
            if (StringUtils.EqualsIgnoreCase(formID, "PUR_ReceiveBill"))
            {
                return;
            }
            // Only a non-extension form can carry an OldId that differs from its Id; renaming the
            // stored rows first lets the merge below find and reuse them under the new Id.
            if (formMetadata.DevType != Enu_DevType.Extend)
            {
                this.UpdateDBSettingFormId(args.Context, formMetadata.OldId, formID);
            }
            Dictionary<string, List<UpdateStockBusinessServiceMeta>> serviceDictionary = this.SearchServiceMeta(info.GetForm());
            // When no watched operation has a service left, every stored row for this form is
            // deleted, so removing the last service removes its settings too.
            if (serviceDictionary.Count == 0)
            {
                this.ClearAllDBSetting(args.Context, formID);
                return;
            }
            List<UpdateStockSetting> settingList = this.BuildSettingObjectBatch(info, formID, serviceDictionary);
            this.SaveUpdateStockSetting(args.Context, formID, settingList);
        }

        #endregion override method of AbstractFuncInterfacePlugIn

        #region private method

        /// <summary>
        /// Builds a map from operation code to the update-stock services attached to that
        /// operation, for example Save mapped to two services and Audit to one; operations with no
        /// such service get no entry.
        /// </summary>
        private Dictionary<string, List<UpdateStockBusinessServiceMeta>> SearchServiceMeta(Form form)
        {
            Dictionary<string, List<UpdateStockBusinessServiceMeta>> serviceDictionary = new Dictionary<string, List<UpdateStockBusinessServiceMeta>>();
            // 检索符合规则的操作
            List<FormOperation> operationList = this.GetOperationList(form);
            if (null == operationList || operationList.Count == 0)
            {
                return serviceDictionary;
            }
            // 检索操作上特定的服务元数据
            foreach (FormOperation operation in operationList)
            {
                // Operations with a null or empty service collection are passed over, as are
                // services of any other type mixed in with the update-stock ones.
                if (null != operation.AppBusinessService && operation.AppBusinessService.Count > 0)
                {
                    List<UpdateStockBusinessServiceMeta> metaList = new List<UpdateStockBusinessServiceMeta>();
                    foreach (FormBusinessService server in operation.AppBusinessService)
                    {
                        if (server is UpdateStockBusinessServiceMeta)
                        {
                            metaList.Add((UpdateStockBusinessServiceMeta)server);
                        }
                    }
                    if (metaList.Count > 0)
                    {
                        serviceDictionary.Add(operation.Operation, metaList);
                    }
                }
            }
            return serviceDictionary;
        }

        /// <summary>
        /// 获取符合拦截操作，这些操作是具有更新库存行为的单据的操作集合
        /// </summary>
        private List<FormOperation> GetOperationList(Form form)
        {
            // Keeps only the operations whose code is one of the six watched codes; the result is
            // a new list and never null.
            return new List<FormOperation>(
                form.FormOperations.Where(
                    p => this.OperationCanWithUpdateStock(p)
                ));
        }

        /// <summary>
        /// 操作是否需要拦截，是否需要配置即时库存更新服务
        /// </summary>
        private bool OperationCanWithUpdateStock(FormOperation p)
        {
            // Comparison ignores case, so an operation coded "audit" is watched just like "Audit".
            return StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_Save) ||
                StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_Delete) ||
                StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_Audit) ||
                StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_UnAudit) ||
                StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_Cancel) ||
                StringUtils.EqualsIgnoreCase(p.Operation, this.Operator_UnCancel);
        }

        /// <summary>
        /// Renames the stored rows from the old form Id to the new one; it does nothing when either
        /// Id is blank or when the two are equal ignoring case.
        /// </summary>
        private void UpdateDBSettingFormId(Context ctx, string formOldId, string formNewId)
        {
            if(string.IsNullOrWhiteSpace(formOldId))
            {
                return;
            }
            if(string.IsNullOrWhiteSpace(formNewId))
            {
                return;
            }
            if(StringUtils.EqualsIgnoreCase(formNewId, formOldId))
            {
                return;
            }
            // Both Ids go through EscapeSqlValue so that a single quote inside an Id is doubled
            // rather than ending the string literal.
            string sql = string.Format(
                "UPDATE {0} SET FFormId = '{1}' WHERE FFormID = '{2}'",
                "T_BAS_UPDATESTOCKSETTING",
                this.EscapeSqlValue(formNewId), this.EscapeSqlValue(formOldId)
            );
            DBUtils.Execute(ctx, sql);
        }

        /// <summary>
        /// 清除指定单据的所有配置
        /// </summary>
        private void ClearAllDBSetting(Context ctx, string formId)
        {
            //删除自定义下需删除的数据
            string sql = string.Format(
                "DELETE FROM {0} WHERE FFormID = '{1}'",
                "T_BAS_UPDATESTOCKSETTING",
                this.EscapeSqlValue(formId)
            );
            // Removes every row whose FFormID matches, with no filter on operation or update flag.
            DBUtils.Execute(ctx, sql);
        }

        /// <summary>
        /// Loads the stored rows for the form, splits them against the metadata settings into rows
        /// to save and rows to delete, and then applies both lists.
        /// </summary>
        private void SaveUpdateStockSetting(Context ctx, string formId, List<UpdateStockSetting> metaSettingList)
        {
            List<UpdateStockSetting> dbSettingList = this.LoadDBSetting(ctx, formId);
            List<UpdateStockSetting> waitDeletingList = new List<UpdateStockSetting>();
            List<UpdateStockSetting> waitSavingList = this.MargeSettingArray(dbSettingList, metaSettingList, out waitDeletingList);
            this.SaveSettingAction(ctx, waitSavingList, waitDeletingList);
        }

        /// <summary>
        /// 业务元数据中检索得到的各个业务的所有库存更新配置
        /// 构建成业务对应的内存DynamicObject数组
        /// </summary>
        private List<UpdateStockSetting> BuildSettingObjectBatch(BusinessInfo info, string formId, Dictionary<string, List<UpdateStockBusinessServiceMeta>> services)
        {
            // Produces one setting per service per operation, so two services on Save and one on
            // Delete give three settings, in dictionary order.
            List<UpdateStockSetting> settingList = new List<UpdateStockSetting>();
            // The header entity is looked up by the fixed key FBillHead; every setting of the form
            // gets the same head table name.
            string tableName = info.GetEntity("FBillHead").TableName;
            foreach (string operation in services.Keys)
            {
                List<UpdateStockBusinessServiceMeta> metaList = services[operation];
                foreach (UpdateStockBusinessServiceMeta meta in metaList)
                {
                    UpdateStockSetting setting = this.BuildSettingObject(formId, tableName, operation, meta);
                    settingList.Add(setting);
                }
            }
            return settingList;
        }

        /// <summary>
        /// Wraps a new in-memory DynamicObject of UpdateStockSetting.DynamicType and fills it from
        /// the service element; the object has no stored row until SaveSettingAction saves it.
        /// </summary>
        private UpdateStockSetting BuildSettingObject(string formId, string headTableName, string operation, UpdateStockBusinessServiceMeta serviceElement)
        {
            // CollapseFieldMap is invoked only while FieldList is null or empty, and it runs under
            // a lock on this plug-in instance so that concurrent calls through the same instance
            // do not run it at the same time.
            if (null == serviceElement.FieldList || serviceElement.FieldList.Count < 1)
            {
                lock (this)
                {
                    serviceElement.CollapseFieldMap();
                }
            }
            // Any property added here must also be added to CopySetting, because reused stored
            // rows receive their values only through that method.
            UpdateStockSetting setting = new UpdateStockSetting(new DynamicObject(UpdateStockSetting.DynamicType))
            {
                FormId = formId,
                HeadTableName = headTableName,
                Operator = operation,
                Description = serviceElement.Description.ToString(),

                Filter = serviceElement.Filter,
                QtyAddOption = serviceElement.AddQty,

                UpdateFlagFieldKey = serviceElement.UpdateFlagField,
                BusinessDateFieldKey = serviceElement.BizDateField,
                DocumentStatusFieldKey = serviceElement.DocumentStatusField,
                CancelStatusFieldKey = serviceElement.CancelStatusField,

                StockOrgIdFieldKey = serviceElement.StockOrgField,
                KeeperTypeIdFieldKey = serviceElement.KeeperTypeField,
                KeeperIdFieldKey = serviceElement.KeeperField,
                OwnerTypeIdFieldKey = serviceElement.OwnerTypeField,
                OwnerIdFieldKey = serviceElement.OwnerField,
                StockIdFieldKey = serviceElement.StockField,
                StockPlaceIdFieldKey = serviceElement.StockPlaceField,

                MaterialIdFieldKey = serviceElement.MaterialField,
                AuxPropertyIdFieldKey = serviceElement.AuxPropertyField,
                StockStatusIdFieldKey = serviceElement.StockStatusField,
                LotFieldKey = serviceElement.LotField,
                ProductDateFieldKey = serviceElement.ProductDateField,
                ValidateToFieldKey = serviceElement.ValidateToField,

                BomIdFieldKey = serviceElement.BomIdField,
                MtoNoFieldKey = serviceElement.MtoNoField,
                ProjectNoFieldKey = serviceElement.ProjectNoField,

                BaseQtyFieldKey = serviceElement.BaseQtyField,
                BaseUnitIdFieldKey = serviceElement.BaseUnitIdField,
                SecQtyFieldKey = serviceElement.SecQtyField,
                SecUnitIdFieldKey = serviceElement.SecUnitIdField
            };
            return setting;
        }

        /// <summary>
        /// Finds the entry whose key matches ignoring case; it returns string.Empty rather than
        /// null when no entry matches.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            KeyValue keyValue = keyValues.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, key));
            if (null == keyValue)
            {
                return string.Empty;
            }
            return keyValue.Value;
        }

        /// <summary>
        /// The query returns only FID values, and ExecuteObjectsById uses them to load full objects
        /// of UpdateStockSetting.DynamicType, each wrapped as an UpdateStockSetting.
        /// </summary>
        private List<UpdateStockSetting> LoadDBSetting(Context ctx, string formId)
        {
            List<UpdateStockSetting> dbSettingList = new List<UpdateStockSetting>();
            string sql = string.Format(
                "SELECT FID FROM {0} WHERE FFormId = '{1}'",
                "T_BAS_UPDATESTOCKSETTING",
                this.EscapeSqlValue(formId)
            );
            // 收料通知单反审核时，判重会扣掉，需要避免
            if (StringUtils.EqualsIgnoreCase(formId, "STK_InStock"))
            {
                // Rows with this flag are never loaded, so the merge neither reuses nor deletes
                // them and they stay in the table unchanged.
                sql += " AND FUpdateFlag <> 'FReceiveStockFlag'";
            }
            System.Collections.IEnumerable dataEntityIds = DBUtils.ExecuteObjectsById(
                ctx, sql, UpdateStockSetting.DynamicType
            );
            foreach (object dataEntityId in dataEntityIds)
            {
                dbSettingList.Add(new UpdateStockSetting((DynamicObject)dataEntityId));
            }
            return dbSettingList;
        }

        /// <summary>
        /// 构建成待保存的动态对象列表和待删除的动态列表
        /// </summary>
        /// <param name="dbSettingList">库中配置好的库存更新记录列表</param>
        /// <param name="metaSettingList">元数据中定义的库存更新设置列表</param>
        /// <param name="waitDeletingList">库中配置好的，需要执行删除的库中配置的记录</param>
        private List<UpdateStockSetting> MargeSettingArray(List<UpdateStockSetting> dbSettingList, List<UpdateStockSetting> metaSettingList, out List<UpdateStockSetting> waitDeletingList)
        {
            // Starts by marking every stored row for deletion, then takes rows back out of that
            // list to hold the metadata settings.
            List<UpdateStockSetting> waitSavingList = new List<UpdateStockSetting>();
            waitDeletingList = new List<UpdateStockSetting>();
            foreach (UpdateStockSetting setting in dbSettingList)
            {
                waitDeletingList.Add(setting);
            }
            foreach (UpdateStockSetting metaSetting in metaSettingList)
            {
                UpdateStockSetting copySetting = null;
                // Stored rows are reused in load order, one per metadata setting, and new objects
                // are used only after they run out; with 3 stored rows and 2 settings, rows one
                // and two are overwritten and row three is deleted, and with 1 stored row and 3
                // settings, the row is overwritten and 2 new objects are added.
                if (waitDeletingList.Count == 0)
                {
                    // 新建
                    copySetting = metaSetting;
                }
                else
                {
                    // 拷贝后保存
                    copySetting = waitDeletingList[0];
                    // Removing the reused row from the list is what keeps it from being deleted
                    // afterwards; whatever is still in the list at the end is deleted.
                    waitDeletingList.Remove(copySetting);
                    this.CopySetting(copySetting, metaSetting);
                }
                waitSavingList.Add(copySetting);
            }
            return waitSavingList;
        }

        /// <summary>
        /// Copies every setting value but not the identity, so the target keeps its own Id and its
        /// save updates the existing row instead of adding a new one.
        /// </summary>
        private void CopySetting(UpdateStockSetting toSetting, UpdateStockSetting fromSetting)
        {
            toSetting.FormId = fromSetting.FormId;
            toSetting.HeadTableName = fromSetting.HeadTableName;
            toSetting.Operator = fromSetting.Operator;
            toSetting.Description = fromSetting.Description;

            toSetting.Filter = fromSetting.Filter;
            toSetting.QtyAddOption = fromSetting.QtyAddOption;

            toSetting.UpdateFlagFieldKey = fromSetting.UpdateFlagFieldKey;
            toSetting.BusinessDateFieldKey = fromSetting.BusinessDateFieldKey;
            toSetting.DocumentStatusFieldKey = fromSetting.DocumentStatusFieldKey;
            toSetting.CancelStatusFieldKey = fromSetting.CancelStatusFieldKey;

            toSetting.StockOrgIdFieldKey = fromSetting.StockOrgIdFieldKey;
            toSetting.KeeperTypeIdFieldKey = fromSetting.KeeperTypeIdFieldKey;
            toSetting.KeeperIdFieldKey = fromSetting.KeeperIdFieldKey;
            toSetting.OwnerTypeIdFieldKey = fromSetting.OwnerTypeIdFieldKey;
            toSetting.OwnerIdFieldKey = fromSetting.OwnerIdFieldKey;
            toSetting.StockIdFieldKey = fromSetting.StockIdFieldKey;
            toSetting.StockPlaceIdFieldKey = fromSetting.StockPlaceIdFieldKey;

            toSetting.MaterialIdFieldKey = fromSetting.MaterialIdFieldKey;
            toSetting.AuxPropertyIdFieldKey = fromSetting.AuxPropertyIdFieldKey;
            toSetting.StockStatusIdFieldKey = fromSetting.StockStatusIdFieldKey;
            toSetting.LotFieldKey = fromSetting.LotFieldKey;
            toSetting.ProductDateFieldKey = fromSetting.ProductDateFieldKey;
            toSetting.ValidateToFieldKey = fromSetting.ValidateToFieldKey;

            toSetting.BomIdFieldKey = fromSetting.BomIdFieldKey;
            toSetting.MtoNoFieldKey = fromSetting.MtoNoFieldKey;
            toSetting.ProjectNoFieldKey = fromSetting.ProjectNoFieldKey;

            toSetting.BaseQtyFieldKey = fromSetting.BaseQtyFieldKey;
            toSetting.BaseUnitIdFieldKey = fromSetting.BaseUnitIdFieldKey;
            toSetting.SecQtyFieldKey = fromSetting.SecQtyFieldKey;
            toSetting.SecUnitIdFieldKey = fromSetting.SecUnitIdFieldKey;
        }

        private void SaveSettingAction(Context ctx, List<UpdateStockSetting> waitSavingList, List<UpdateStockSetting> waitDeletingList)
        {
            // Saving happens before deleting, and each step is skipped when its list is empty.
            IBusinessDataService service = ServiceFactory.GetBusinessDataService(ctx);
            if (waitSavingList.Count > 0)
            {
                DynamicObject[] dynamicObjects = waitSavingList.Select(p => p.DataEntity).ToArray();
                IDBService DBService = ServiceFactory.GetDBService(ctx);
                // Keys are set over the whole batch, which mixes reused rows loaded from the table
                // with new objects from BuildSettingObject that were never loaded.
                DBService.AutoSetPrimaryKey(ctx, dynamicObjects, UpdateStockSetting.DynamicType);
                service.Save(ctx, dynamicObjects, null);
            }
            if (waitDeletingList.Count > 0)
            {
                // Deletion needs only the Id values of the leftover stored rows, not their full
                // objects.
                object[] ids = waitDeletingList.Select(p => (object)p.Id).ToArray();
                service.Delete(ctx, ids, UpdateStockSetting.DynamicType);
            }
        }

        #endregion private method

        #region 服务定义检查

        /// <summary>
        /// 检查设置的合法性
        /// </summary>
        private void CheckSetting(BeforeSaveMetadataArgs args, List<UpdateStockSetting> settingList, ref List<string> messageList)
        {
            // Three rule sets run in order on the same grouping and all append to messageList; a
            // failure in one rule set does not stop the next.
            Dictionary<string, List<UpdateStockSetting>> optionSettingDictionary = this.AssortSetting(settingList);
            this.CheckListEquals(optionSettingDictionary, ref messageList);
            this.CheckListRelativity(optionSettingDictionary, ref messageList);
            this.CheckListInclude(optionSettingDictionary, ref messageList);
        }

        /// <summary>
        /// 按操作类型，对所有设置进行归类
        /// </summary>
        private Dictionary<string, List<UpdateStockSetting>> AssortSetting(List<UpdateStockSetting> settingList)
        {
            // All six buckets are created up front, even when empty, so the rule methods can index
            // any operation without checking whether its key exists.
            Dictionary<string, List<UpdateStockSetting>> optionSettingDictionary = new Dictionary<string, List<UpdateStockSetting>>();
            optionSettingDictionary.Add(this.Operator_Save, new List<UpdateStockSetting>());
            optionSettingDictionary.Add(this.Operator_Delete, new List<UpdateStockSetting>());
            optionSettingDictionary.Add(this.Operator_Audit, new List<UpdateStockSetting>());
            optionSettingDictionary.Add(this.Operator_UnAudit, new List<UpdateStockSetting>());
            optionSettingDictionary.Add(this.Operator_Cancel, new List<UpdateStockSetting>());
            optionSettingDictionary.Add(this.Operator_UnCancel, new List<UpdateStockSetting>());
            foreach (UpdateStockSetting setting in settingList)
            {
                // Each setting goes into the bucket named by its Operator, which was copied from
                // the operation code in BuildSettingObjectBatch.
                optionSettingDictionary[setting.Operator].Add(setting);
            }
            return optionSettingDictionary;
        }

        /// <summary>
        /// 每种操作上的配置，不能存在完全一样的配置；如果存在完全一样的配置，那么会出现功能上的重复执行！
        /// </summary>
        private void CheckListEquals(Dictionary<string, List<UpdateStockSetting>> settingDictionary, ref List<string> messageList)
        {
            // Each operation is checked separately, so the same setting may appear once on Save
            // and once on Audit without being reported as a duplicate.
            this.ListNoEquals(settingDictionary[this.Operator_Save], ref messageList);
            this.ListNoEquals(settingDictionary[this.Operator_Delete], ref messageList);
            this.ListNoEquals(settingDictionary[this.Operator_Audit], ref messageList);
            this.ListNoEquals(settingDictionary[this.Operator_UnAudit], ref messageList);
            this.ListNoEquals(settingDictionary[this.Operator_Cancel], ref messageList);
            this.ListNoEquals(settingDictionary[this.Operator_UnCancel], ref messageList);
        }

        /// <summary>
        /// 一组操作，必须都配置，关联操作的配置项必须存在一一对应关系
        /// </summary>
        private void CheckListRelativity(Dictionary<string, List<UpdateStockSetting>> settingDictionary, ref List<string> messageList)
        {
            // Operations are paired as Save with Delete, Audit with UnAudit and Cancel with
            // UnCancel; each pair must have equal counts and a SettingRelativity match for every
            // setting of the first operation.
            this.ListIsRelativity(settingDictionary[this.Operator_Save], settingDictionary[this.Operator_Delete], ref messageList);
            this.ListIsRelativity(settingDictionary[this.Operator_Audit], settingDictionary[this.Operator_UnAudit], ref messageList);
            this.ListIsRelativity(settingDictionary[this.Operator_Cancel], settingDictionary[this.Operator_UnCancel], ref messageList);
        }

        /// <summary>
        /// [审核，反审核]包含[保存，删除]
        /// [作废，反作废]包含[保存，删除]
        /// </summary>
        private void CheckListInclude(Dictionary<string, List<UpdateStockSetting>> settingDictionary, ref List<string> messageList)
        {
            // With settings on Audit, both Save and UnCancel must be subsets of Audit; without
            // them, UnCancel must be a subset of Save. Subset membership uses SettingEquals.
            if (settingDictionary[this.Operator_Audit].Count > 0)
            {
                // A missing setting can add two messages, one from List1IncludeList2 naming the
                // setting and the general one below, while a count shortfall adds only the general
                // one.
                if (!this.List1IncludeList2(settingDictionary[this.Operator_Audit], settingDictionary[this.Operator_Save], ref messageList))
                {
                    messageList.Add(ResManager.LoadKDString("审核上的库存更新服务，必须包含保存上配置的全部库存更新服务！", "004001030003886", SubSystemType.SCM, new object[0]));
                }
                if (!this.List1IncludeList2(settingDictionary[this.Operator_Audit], settingDictionary[this.Operator_UnCancel], ref messageList))
                {
                    messageList.Add(ResManager.LoadKDString("反作废是恢复性操作，但是其配置了审核上未配置的库存更新服务！", "004001030003889", SubSystemType.SCM, new object[0]));
                    // After the UnCancel failure the method returns at once; since it is the last
                    // check in this branch, nothing is skipped by that return.
                    return;
                }
            }
            else
            {
                if(!this.List1IncludeList2(settingDictionary[this.Operator_Save], settingDictionary[this.Operator_UnCancel], ref messageList))
                {
                    messageList.Add(ResManager.LoadKDString("反作废是恢复性操作，但是其配置了保存上未配置的库存更新服务！", "004001030003892", SubSystemType.SCM, new object[0]));
                }
            }
        }

        #endregion 服务定义检查

        #region Utils

        /// <summary>
        /// 管理验证内容的输出
        /// </summary>
        private bool CheckResultProcess(BeforeSaveMetadataArgs args, List<string> errMessageList)
        {
            // An empty list means success and leaves args untouched.
            if (errMessageList.Count == 0)
            {
                return true;
            }
            // Setting Cancel blocks the metadata save; CheckResultes is created only when null, so
            // rows added by earlier checks are kept and new rows are appended.
            args.Cancel = true;
            if (args.CheckResultes == null)
            {
                args.CheckResultes = new PropertyCheckResult();
            }
            foreach (string errMessage in errMessageList)
            {
                PropertyCheckResultRow row = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMessage);
                args.CheckResultes.Add(row);
            }
            return false;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private string EscapeSqlValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 判断一个集合中是否存在多个相同的配置
        /// </summary>
        private bool ListNoEquals(List<UpdateStockSetting> list, ref List<string> messageList)
        {
            // A list with zero or one setting cannot contain duplicates.
            if (list.Count <= 1)
            {
                return true;
            }
            foreach (UpdateStockSetting setting in list)
            {
                // Each setting counts its SettingEquals matches across the whole list, itself
                // included, so a count above one means a duplicate; only the first duplicate found
                // is reported before returning.
                IEnumerable<UpdateStockSetting> settingList = list.Where(p => p.SettingEquals(setting));
                if (settingList.Count() > 1)
                {
                    messageList.Add(string.Format(
                        ResManager.LoadKDString("操作[{0}]上的即时库存更新服务[{1}],配置的功能重复！", "004001030003895", SubSystemType.SCM, new object[0]),
                        setting.Operator, setting.Description
                    ));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断两个操作上服务是否相互独立
        /// </summary>
        private bool ListIsRelativity(List<UpdateStockSetting> list1, List<UpdateStockSetting> list2, ref List<string> messageList)
        {
            // Two empty lists are accepted, but one empty and one filled fails the count check
            // below.
            if (list1.Count == 0 && list2.Count == 0)
            {
                // 都不存在，则认为其是独立的
                return true;
            }
            // When the counts differ, the message names the operation of the longer list, whose
            // first entry is certain to exist; for example Save with 2 settings and Delete with 1
            // reports Save.
            if (list1.Count > list2.Count)
            {
                messageList.Add(string.Format(
                    ResManager.LoadKDString("操作[{0}]上的即时库存更新服务数量与其相对操作上服务数量不一致！", "004001030003898", SubSystemType.SCM, new object[0]),
                    list1[0].Operator
                ));
                return false;
            }
            if (list1.Count < list2.Count)
            {
                messageList.Add(string.Format(
                    ResManager.LoadKDString("操作[{0}]上的即时库存更新服务数量与其相对操作上服务数量不一致！", "004001030003898", SubSystemType.SCM, new object[0]),
                    list2[0].Operator
                ));
                return false;
            }
            // Each setting of list1 is matched on its own with SettingRelativity, and list2
            // entries are not removed after a match, so one list2 entry may answer several list1
            // settings; only the first unmatched setting is reported.
            foreach (UpdateStockSetting setting1 in list1)
            {
                UpdateStockSetting setting2 = list2.FirstOrDefault(item => item.SettingRelativity(setting1));
                if (null == setting2)
                {
                    messageList.Add(string.Format(
                        ResManager.LoadKDString("操作[{0}]上的即时库存更新服务[{1}]未在其相对操作上配置反向服务！", "004001030003901", SubSystemType.SCM, new object[0]),
                        setting1.Operator, setting1.Description
                    ));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断第二个服务集合，是否属于第一个服务集合的子集
        /// </summary>
        private bool List1IncludeList2(List<UpdateStockSetting> list1, List<UpdateStockSetting> list2, ref List<string> messageList)
        {
            // An empty list2 is a subset of anything, including an empty list1.
            if (list2.Count == 0)
            {
                return true;
            }
            // A shorter list1 fails without adding a message, leaving the caller's general message
            // as the only report.
            if (list1.Count < list2.Count)
            {
                return false;
            }
            foreach (UpdateStockSetting setting2 in list2)
            {
                // From here on list1 holds at least as many entries as list2, which is non-empty,
                // so list1[0] exists for naming the operation in the message.
                UpdateStockSetting setting1 = list1.FirstOrDefault(item => item.SettingEquals(setting2));
                if (null == setting1)
                {
                    messageList.Add(string.Format(
                        ResManager.LoadKDString("操作[{0}]上即时库存更新服务[{1}]未在操作[{2}]上配置！", "004001030003904", SubSystemType.SCM, new object[0]),
                        setting2.Operator, setting2.Description, list1[0].Operator
                    ));
                    return false;
                }
            }
            return true;
        }

        #endregion Utils
    }
}
