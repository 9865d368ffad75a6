/*
 * Loads the mapping rule for an MRP data policy, queries the rule's target form using a filter and
 * column list shaped by plug-ins and overridable hooks, and fills an in-memory collection typed by
 * the scheme's source entry entity. OnInitializeDataPolicy has to run first, because the target
 * form, source entity and filter all read FieldMapDataObject. OnExecuteDataPolicy builds and runs
 * the query, can load referenced objects, then lets subclasses keep or drop each row. The filled
 * RelativeDataEntities is shared with the after-execute event arguments and with SaveDataObject,
 * which writes it to the database and then empties it.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 内存表映射数据规则
    /// </summary>
    public abstract class AbstractMrpMemDataPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// Cache for TargetFormMetadata: it is loaded on first access and reused afterwards, even
        /// if FieldMapDataObject is replaced later.
        /// </summary>
        private FormMetadata _targetformMetadata;
        /// <summary>
        /// 当前计算方案的业务对象信息
        /// </summary>
        protected BusinessInfo BusinessInfo
        {
            get
            {
                // Yields null when no metadata context is set; otherwise the business info comes
                // from the calculation metadata held in the global context.
                if (this.MrpMetadataContext != null)
                {
                    return this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo;
                }
                return null;
            }
        }
        /// <summary>
        /// 查询内存表数据（相关的，如BOM，业务包，采购,销售单等）
        /// </summary>
        protected DynamicObjectCollection RelativeDataEntities
        {
            get;
            private set;
        }
        /// <summary>
        /// 内存表映射数据规则对象
        /// </summary>
        protected DynamicObject FieldMapDataObject
        {
            get;
            set;
        }
        /// <summary>
        /// 内存表映射数据规则的目标单据元数据
        /// </summary>
        protected virtual FormMetadata TargetFormMetadata
        {
            get
            {
                if (_targetformMetadata == null)
                {
                    _targetformMetadata = AppMetadataContext.LoadWithNoVerCheck(this.Context, TargetFormId);
                }
                return _targetformMetadata;
            }
        }
        /// <summary>
        /// 内存表映射数据规则的目标单据标识
        /// </summary>
        protected virtual string TargetFormId
        {
            get
            {
                string result = string.Empty;
                if (this.FieldMapDataObject != null)
                {
                    result = ((MrpPolicyView)this.FieldMapDataObject).DstFormId_Id;
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        // Whitespace-only form ids are turned into empty, so callers see either a
                        // real id or an empty string.
                        result = string.Empty;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// TargetFormId, EntryEntity, FilterString and GetMappingFields all read
        /// FieldMapDataObject, so this must run before OnExecuteDataPolicy or they fall back to
        /// empty or null results.
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            // 查询数据规则实体数据
            this.FieldMapDataObject = LoadDataPolicyData();
        }
        /// <summary>
        /// 映射将内存表数据向数据源转化
        /// </summary>
        protected sealed override void OnExecuteDataPolicy()
        {
            // With no target form metadata there is nothing to query, and RelativeDataEntities
            // keeps whatever value it had.
            if (this.TargetFormMetadata == null)
            {
                return;
            }
            // 生成查询条件-拼装构建查询器-查询数据实体-生成动态实体集
            string filterClauseWihtKey = string.Empty;
            List<string> extFields = new List<string>();
            // The rule's own FilterString reaches the query only through these plug-in arguments;
            // plug-ins may change it and add extra query field keys.
            if (base.PlugInProxy != null)
            {
                // 获取参数
                PrepareMemDataPolicyArgs prepareMemDataPolicyArgs = new PrepareMemDataPolicyArgs(this.Name, TargetFormMetadata);
                prepareMemDataPolicyArgs.FilterString = this.FilterString;
                this.PlugInProxy.FireOnPrepareMemDataPolicy(prepareMemDataPolicyArgs);
                extFields.AddRange(prepareMemDataPolicyArgs.QueryFieldKeys);
                //拼接过滤条件
                filterClauseWihtKey = StringUtils.JoinFilterString(filterClauseWihtKey, prepareMemDataPolicyArgs.FilterString, "AND");
            }
            // 增加字段映射(可能存在源表达式)
            extFields.AddRange(OnPrepareSelectFields());
            //设置构建器参数
            QueryBuilderParemeter builderParameter = new QueryBuilderParemeter
            {
                BusinessInfo = this.TargetFormMetadata.BusinessInfo,
                FilterClauseWihtKey = filterClauseWihtKey,
                SelectItems = SelectorItemInfo.CreateItems(extFields.ToArray())
            };
            // Hook order is query parameters, then query object (subclass hook, then plug-in
            // event), then SQL parameters, all before the SQL text is produced.
            OnPrepareQueryParameter(builderParameter);
            // 查询的SQL参数
            List<SqlParam> lstParam = new List<SqlParam>();
            // 获取查询对象
            QueryObject queryObject = AppServiceContext.QueryService.GetQueryObject(this.Context, builderParameter);
            OnPrepareQueryObject(queryObject, TargetFormMetadata.BusinessInfo.GetQueryInfo());
            //触发插件
            if (this.PlugInProxy != null)
            {
                // 执行数据规则准备查询器事件
                PrepareQueryObjectEventArgs prepareQueryObjEventArgs = new PrepareQueryObjectEventArgs(this.Name, this.TargetFormMetadata, queryObject);
                this.PlugInProxy.FireOnPrepareQueryObject(prepareQueryObjEventArgs);
            }
            // The list is passed by ref so an override may replace it; its contents become the
            // command parameters, and result rows are built with the source entry entity's dynamic
            // type, not the target form's.
            OnPrepareSqlParameter(ref lstParam);
            // 检索存在的记录
            RelativeDataEntities = AppServiceContext.DBService.ExecuteDynamicObject(this.Context,
                                    queryObject.ToSqlQueryString(),
                                    this.EntryEntity.DynamicObjectType, OnPrepareDataEntityTypeMap(), CommandType.Text, lstParam.ToArray());
            // 是否加载引用类型对象，消除模块间引用
            if (IsLoadReferenceData)
            {
                // Runs once over all fetched rows with the entry entity type; it only happens when
                // a subclass overrides IsLoadReferenceData to true.
                AppServiceContext.DBService.LoadReferenceObject(this.Context, RelativeDataEntities.ToArray(), this.EntryEntity.DynamicObjectType, true);
            }
            // 处理前虚方法
            BeforeProcessDataEntities(this.RelativeDataEntities);
            // 处理内存表对象,公式处理数据的抽象
            for (int i = RelativeDataEntities.Count - 1; i >= 0; i--)
            {
                // Walking from the end keeps RemoveAt from shifting rows not yet visited: with 3
                // rows, removing index 2 leaves indices 0 and 1 in place.
                var item = RelativeDataEntities[i];
                // 默认不取消
                bool bCancel = false;
                // Each row is offered to PreprocessDataObject after BeforeProcessDataEntities has
                // seen the whole set; the default never cancels, so every row stays.
                PreprocessDataObject(item, ref bCancel);
                if (bCancel)
                {
                    RelativeDataEntities.RemoveAt(i);
                    continue;
                }
                else
                {
                    // Each surviving row is flagged dirty on its dynamic type, while cancelled
                    // rows are removed instead.
                    item.DynamicObjectType.SetDirty(item, true);
                }
            }
        }

        /// <summary>
        /// 获取映射字段（目标字段，源字段）
        /// </summary>
        protected IEnumerable<string> GetMappingFields()
        {
            // 初始化精度，会话标识
            List<string> lstSelFields = new List<string>();
            // The select list always starts with the current compute id as a quoted literal
            // column; a compute id X gives 'X' as ComputeId.
            lstSelFields.Add(String.Format("'{0}' as ComputeId", this.MrpGlobalDataContext.ComputeId));
            if (this.FieldMapDataObject == null)
            {
                // Without a mapping rule only that ComputeId column is returned.
                return lstSelFields.ToArray();
            }
            var fields = new List<string>() { "FBComputeId", "FComputeId", "FDComputeId", "FSComputeId", "FAComputeId", "FEComputeId"};
            // The six compute-id keys, the rule and the scheme's SQL variable items go to the
            // util, which produces the remaining column expressions.
            lstSelFields.AddRange(MrpDataPolicyUtil.GetMappingTargetFields(Context, FieldMapDataObject, fields, MrpGlobalDataContext.MrpSchemeSqlVarItems, null));
            return lstSelFields.ToArray();
        }

        /// <summary>
        /// 批量保存内存表数据到DB
        /// </summary>
        protected void SaveDataObject()
        {
            // Does nothing when there is no entry entity type or no rows, including when
            // OnExecuteDataPolicy returned early and the collection was never filled.
            if (EntryEntity == null || EntryEntity.DynamicObjectType == null || ListUtils.IsEmpty(this.RelativeDataEntities))
            {
                return;
            }
            // Rows are written through MrpModelUtil.SplitSaveData with the entry entity type;
            // clearing afterwards makes a repeated call do nothing.
            MrpModelUtil.SplitSaveData(this.Context, this.RelativeDataEntities, this.EntryEntity.DynamicObjectType);
            //保存完数据清空
            this.RelativeDataEntities.Clear();
        }
        /// <summary>
        /// 获取源单据查询表实体
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        protected EntityTable GetQueryTableInfo(QueryInfo queryInfo, Field field)
        {
            string entityKey = field.EntityKey;
            if (!string.IsNullOrWhiteSpace(field.Suffix))
            {
                // A suffixed field maps to its own query table key: EntityKey FEntry with Suffix
                // Src gives FEntry_Src.
                entityKey = entityKey + "_" + field.Suffix;
            }
            return queryInfo.GetEntityTable(entityKey);
        }
        /// <summary>
        /// 预处理单个数据对象虚方法
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected virtual void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {

        }
        /// <summary>
        /// 处理前虚方法
        /// </summary>
        /// <param name="processObjects"></param>
        protected virtual void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {

        }
        /// <summary>
        /// 创建数据规则执行后事件参数
        /// </summary>
        /// <returns></returns>
        protected override AfterExecuteDataPolicyEventArgs CreateAfterExecuteDataPolicyEventArgs()
        {
            AfterExecuteDataPolicyEventArgs afterExecuteDataPolicyEventArgs = base.CreateAfterExecuteDataPolicyEventArgs();
            // The args receive the same collection instance, so if SaveDataObject has already
            // cleared it, handlers see it empty.
            afterExecuteDataPolicyEventArgs.DataEntities = RelativeDataEntities;
            return afterExecuteDataPolicyEventArgs;
        }
        /// <summary>
        /// 预处理构建查询器参数前虚方法
        /// </summary>
        /// <param name="para"></param>
        protected virtual void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {

        }
        /// <summary>
        /// 预处理构建查询参数前虚方法
        /// </summary>
        /// <param name="lstParam"></param>
        protected virtual void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {

        }
        /// <summary>
        /// 预处理查询对象前虚方法
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected virtual void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {

        }
        /// <summary>
        /// 查询字段,基类方法
        /// </summary>
        /// <returns></returns>
        protected virtual string[] OnPrepareSelectFields()
        {
            // Default columns are exactly the mapping fields; an override that replaces this loses
            // the ComputeId column unless it adds it back.
            return GetMappingFields().ToArray();
        }
        /// <summary>
        /// 映射实体引用对象类型,默认无引用对象
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, Type> OnPrepareDataEntityTypeMap()
        {
            // By default ExecuteDynamicObject receives an empty type map.
            return new Dictionary<string, Type>();
        }

        #region 属性
        /// <summary>
        /// 内存表映射数据规则的源分录实体
        /// </summary>
        protected virtual Entity EntryEntity
        {
            get
            {
                if (this.FieldMapDataObject != null)
                {
                    // The entry entity is looked up in the calculation scheme's business info by
                    // the rule's SrcControlEntity key, so query rows take that entity's shape.
                    return BusinessInfo.GetEntity(((MrpPolicyView)this.FieldMapDataObject).SrcControlEntity);
                }
                return null;
            }
        }
        /// <summary>
        /// 内存表映射数据规则的目标过滤条件
        /// </summary>
        protected virtual string FilterString
        {
            get
            {
                if (this.FieldMapDataObject != null)
                {
                    return ((MrpPolicyView)this.FieldMapDataObject).DstFilter;
                }
                // Empty when no rule is loaded, so the query has no condition unless a plug-in
                // supplies one.
                return string.Empty;
            }
        }
        /// <summary>
        /// 是否加载引用类型对象
        /// </summary>
        protected virtual bool IsLoadReferenceData => false;

        #endregion
    }
}
