/*
 * A base list plugin for manufacturing bills that reads the selected row's key and, through one
 * query per property read, its document or forbid status. It also turns selected list rows into
 * header or entry key lists. On initialize it queues a one-time background call to speed up
 * manufacturing data, guarded by a static flag on MFGToolsUtil. After binding it switches
 * reserve-linked fields on or off from a planning system parameter. While preparing the filter it
 * supplies a default sort order when the user gave none. A separate empty builder plugin type is
 * declared alongside it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;


namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 制造领域单据列表基类插件
    /// </summary>
    [Description("制造领域单据列表基类插件")]
    public class AbstractMFGListPlugIn : AbstractListPlugIn
    {
        /// <summary>
        /// 当前选中行的主键值
        /// </summary>
        public long CurSelBillId
        {
            get
            {
                // Stays 0 when no row is selected or the key does not parse as a long, so callers
                // can test "> 0" to mean a real bill is selected.
                long result = 0L;
                if (this.ListView.CurrentSelectedRowInfo != null)
                {
                    long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out result);
                }
                return result;
            }
        }

        /// <summary>
        /// 当前选中行的单据状态
        /// </summary>
        public BOSEnums.Enu_BillStatus CurSelBillDocStatus
        {
            get
            {
                // Fallback status returned when no bill is selected or no record comes back for
                // the key.
                BOSEnums.Enu_BillStatus result = (BOSEnums.Enu_BillStatus)'Z';
                if (this.CurSelBillId > 0)
                {
                    // Each read of this property runs a fresh load of the bill's document status,
                    // filtered on the form's primary key column; the value is never cached.
                    OQLFilter oqlFilter = new OQLFilter();
                    oqlFilter.Add(
                        new OQLFilterHeadEntityItem
                        {
                            FilterString = string.Format("{0}='{1}'",
                        this.Model.BillBusinessInfo.GetForm().PkFieldName, this.CurSelBillId)
                        }
                    );
                    DynamicObject dyn = BusinessDataServiceHelper.Load(this.Context,
                        this.Model.BillBusinessInfo, new List<SelectorItemInfo>
                        {
                            new SelectorItemInfo(FIELDKEY_DOCUMENTSTATUS)
                        }, oqlFilter).FirstOrDefault();
                    if (dyn != null)
                    {
                        // If the loaded object has no value, the fallback char is passed as the
                        // default, so the result stays at the initial status.
                        result = (BOSEnums.Enu_BillStatus)dyn.GetDynamicObjectItemValue<char>(
                            ORMFIELDKEY_DOCUMENTSTATUS, (char)result);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 当前选中行的禁用状态
        /// </summary>
        public BOSEnums.Enu_ForbidStatus CurSelBillForBidStatus
        {
            get
            {
                // Same pattern as CurSelBillDocStatus, but loads the forbid status; the fallback
                // is returned when nothing is selected or the record is not found.
                BOSEnums.Enu_ForbidStatus result = (BOSEnums.Enu_ForbidStatus)'B';
                if (this.CurSelBillId > 0)
                {
                    OQLFilter oqlFilter = new OQLFilter();
                    oqlFilter.Add(
                        new OQLFilterHeadEntityItem
                        {
                            FilterString = string.Format("{0}='{1}'",
                        this.Model.BillBusinessInfo.GetForm().PkFieldName, this.CurSelBillId)
                        }
                    );
                    DynamicObject dyn = BusinessDataServiceHelper.Load(this.Context,
                        this.Model.BillBusinessInfo, new List<SelectorItemInfo>
                        {
                            new SelectorItemInfo(FIELDKEY_FORBIDSTATUS)
                        }, oqlFilter).FirstOrDefault();
                    if (dyn != null)
                    {
                        result = (BOSEnums.Enu_ForbidStatus)dyn.GetDynamicObjectItemValue<char>(
                            ORMFIELDKEY_FORBIDSTATUS, (char)result);
                    }
                }
                return result;
            }
        }

        private const string FIELDKEY_DOCUMENTSTATUS = "FDOCUMENTSTATUS";

        private const string ORMFIELDKEY_DOCUMENTSTATUS = "DocumentStatus";

        private const string FIELDKEY_FORBIDSTATUS = "FFORBIDSTATUS";

        private const string ORMFIELDKEY_FORBIDSTATUS = "ForbidStatus";

        private static bool isAcceleratedMfgData;

        /// <summary>
        /// 是否可用
        /// </summary>
        /// <param name="baseData">基础资料行数据</param>
        /// <returns>是否可用</returns>
        protected bool IsUseabled(DynamicObject baseData)
        {
            // Usable means a non-null row whose forbid status is not 'B' and whose document status
            // is exactly 'C'; any other combination, including a missing value, returns false.
            if (baseData == null || baseData.GetDynamicObjectItemValue<char>(ORMFIELDKEY_FORBIDSTATUS) == 'B'
                || baseData.GetDynamicObjectItemValue<char>(ORMFIELDKEY_DOCUMENTSTATUS) != 'C')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取条目(无条目单据取主键) 主键/单据体行
        /// </summary>
        /// <param name="selectedRows"></param>
        /// <param name="IsSelectByBillId">是否获取主单据 主键，如果条目就为单据之外实体</param>
        /// <param name="lstKeyId">主键/条目主键集合</param>
        /// <param name="EntityKey">指定主单据下的其他实体</param>
        /// <returns></returns>
        protected bool GetSelectRowsKeyOrList(IEnumerable<ListSelectedRow> selectedRows,
            string EntityKey, bool IsSelectByBillId, out List<long> lstKeyId)
        {
            // The return value tells whether the keys are entry ids (true) or header ids (false).
            // With null or empty input it returns true with an empty list.
            bool IsSelectHead = true;
            lstKeyId = new List<long>();
            if (selectedRows != null && selectedRows.Count() > 0)
            {
                if (IsSelectByBillId)
                {
                    // Every row contributes its header key, so any non-empty selection returns
                    // false.
                    foreach (ListSelectedRow item in selectedRows)
                    {
                        lstKeyId.Add(Convert.ToInt64(item.PrimaryKeyValue));
                        IsSelectHead = false;
                    }
                }
                else
                {
                    //传入哪个实体就弹出那个实体
                    foreach (ListSelectedRow item in selectedRows)
                    {
                        ///这里ItemKey，有时不传入，则为""
                        if (!StringUtils.IsEmpty(item.EntryPrimaryKeyValue)
                            && StringUtils.EqualsIgnoreCase(item.EntryEntityKey.ToUpperInvariant(), EntityKey))
                        {
                            // A row counts as an entry of the requested entity only when it has an
                            // entry key and its entity key matches EntityKey case-insensitively.
                            lstKeyId.Add(Convert.ToInt64(item.EntryPrimaryKeyValue));
                            IsSelectHead = true;
                        }
                        else if (item.EntryEntityKey.IsNullOrEmptyOrWhiteSpace())
                        {
                            lstKeyId.Add(Convert.ToInt64(item.PrimaryKeyValue));
                            IsSelectHead = false;
                        }
                    }
                }
            }
            return IsSelectHead;
        }
        /// <summary>
        /// 获取条目/主键(优先返回条目内码) 主键/条目主键
        /// </summary>
        /// <param name="selectedRows"></param>
        /// <param name="lstKeyId"></param>
        /// <returns></returns>
        protected bool GetSelectRowsKeyList(IEnumerable<ListSelectedRow> selectedRows, out List<long> lstKeyId)
        {
            // Returns true when entry ids were collected, and false only when it fell back to
            // header ids and found at least one. Empty input, or input with no positive ids at
            // all, returns true with an empty list.
            bool IsSelectHead = true;
            lstKeyId = new List<long>();
            if (selectedRows != null && selectedRows.Count() > 0)
            {
                // Only entry keys that parse as a positive long are kept, which drops blank and
                // "0" entry values.
                lstKeyId = selectedRows.Where(w =>
                {
                    long rowId = 0;
                    return (long.TryParse(w.EntryPrimaryKeyValue, out rowId) && rowId > 0);
                }).Select(k =>
                {
                    return Convert.ToInt64(k.EntryPrimaryKeyValue);
                }).ToList();
                // Fallback to header keys happens only if not a single row had a valid entry key.
                // For example, rows with entry keys "" and "0" and header keys "101" and "102"
                // give [101, 102] and return false.
                if (lstKeyId.Count <= 0)
                {
                    lstKeyId = selectedRows.Where(w =>
                    {
                        long rowId = 0;
                        return (long.TryParse(w.PrimaryKeyValue, out rowId) && rowId > 0);
                    }).Select(k =>
                    {
                        return Convert.ToInt64(k.PrimaryKeyValue);
                    }).ToList();
                    if (lstKeyId.Count > 0)
                    {
                        IsSelectHead = false;
                    }
                }
            }
            return IsSelectHead;
        }

        /// <summary>
        /// 表单模型构建
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // -----控制预留功能是否可用
            bool isReserveEnable = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(this.Context, 0, 0,
                "MFG_PLNParam", "IsEnableReserve", 0));

            string formId = this.View.BillBusinessInfo.GetForm().Id;

            MetaDataServiceHelper.Load(this.View.Context, formId, true);

            // Looks up which fields of this form are tied to reservation and enables or disables
            // them in the view according to the parameter.
            Dictionary<string, List<string>> reserveLinkFields = MFGCommonUtil.GetReserveLinkKeys(formId);
            MFGFormBusinessUtil.UpdateReserveEnableByView(this.View, reserveLinkFields, isReserveEnable);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The flag is static on MFGToolsUtil and is set before the task is queued, so only the
            // first list opened in the process queues the acceleration call. Later lists skip it
            // even while that call is still running.
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                MFGToolsUtil.IsAcceleratedMfgData = true;
                try
                {
                    MainWorker.QuequeTask(this.Context, delegate ()
                    {
                        //加速制造相关数据的接口
                        MrpComputeServiceHelper.AccelerateMrpCompute(this.Context);
                    }, delegate (AsynResult result)
                    {
                        // The completion callback sets the flag to true again, whether or not the
                        // call succeeded.
                        MFGToolsUtil.IsAcceleratedMfgData = true;
                    });
                }
                catch (AggregateException ex)
                {
                    //主线程需拿到进度条的内容进行抛出 
                    throw new KDBusinessException(SequentialGuid.NewGuid().ToString(),
                        MFGCommonUtil.FormatException(ex.InnerExceptions.FirstOrDefault()));
                }
            }
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // 如果用户没有在录过滤条件的类型列表附加排序字段，才对其做特殊处理
            if (!e.SortString.IsNullOrEmptyOrWhiteSpace()) { return; }
            var createDateField = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault(p => p is CreateDateField);
            var billNoField = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault(p => p is BillNoField);

            List<string> sortStrList = new List<string>();

            if (createDateField != null)
            {
                // The newest records come first. The sort key is the creation date, followed by
                // the bill number as a tie-breaker, each descending when the form has such a
                // field.
                sortStrList.Add(string.Format(" {0} DESC ", createDateField.Key));
            }
            if (billNoField != null)
            {
                sortStrList.Add(string.Format(" {0} DESC ", billNoField.Key));
            }

            //序时列表排序可以依据通用参数设置，存在明细表的情况下，用明细表的分录内码进行排序。
            bool isSortWithSeq = MFGServiceHelper.GetMfgCommonParamByMeta<bool>(this.Context,
                "MFG_COMMONPARAMSET", "IsSeqSort",
                this.View.BillBusinessInfo.GetForm().Id, true);
            if (isSortWithSeq)
            {
                foreach (FilterEntity item in e.SelectedEntities)
                {
                    // Only entities the user ticked in the filter and that are entry or sub-entry
                    // types add an entry-level sort.
                    if ((item.Selected && item.EntityType == BOSEnums.Enum_EntityType.Entity) ||
                        (item.Selected && item.EntityType == BOSEnums.Enum_EntityType.SubEntity))
                    {
                        EntryEntity entryEntity = this.View.BillBusinessInfo.GetEntryEntity(item.Key);
                        if (entryEntity != null)
                        {
                            // With no sequence field, the entry primary key orders the rows
                            // instead. Each column is qualified with the entity's table alias,
                            // giving, for example, "alias.seqkey ASC".
                            if (string.IsNullOrWhiteSpace(entryEntity.SeqFieldKey))
                            {
                                sortStrList.Add(string.Format(" {0}.{1} ASC ",
                                    entryEntity.TableAlias, entryEntity.EntryPkFieldName));
                            }
                            else
                            {
                                sortStrList.Add(string.Format(" {0}.{1} ASC ",
                                    entryEntity.TableAlias, entryEntity.SeqFieldKey));
                            }
                        }
                    }
                }
            }

            // Terms are joined with commas in the order added. If no field was found and no entity
            // qualified, the sort string becomes empty.
            e.SortString = string.Join(",", sortStrList);
        }

    }
    /// <summary>
    /// 制造领域的动态表单构建插件的抽象类
    /// </summary>
    public class AbstractMFGBillBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    { }
}
