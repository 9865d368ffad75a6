/*
 * Base class for the data policies that fetch candidate rows for a write-off run: an instance
 * reads destination-form rows described by a policy record into RelativeDataEntities. Initialize
 * must run first, because it stores the context, policy record, plug-in proxy and the form ids
 * that the lazily loaded metadata depends on. Execute then runs a fixed pipeline: a subclass veto,
 * a plug-in veto, the query in OnExecuteDataPolicy, an after-hook and a plug-in after-event.
 * Subclasses adjust the pipeline through the virtual hooks, and the plug-in proxy, when present,
 * can add fields, supply the filter and change the query object.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 核销取单数据策略抽象类
    /// </summary>
    public abstract class AbstractWriteOffDataPolicy
    {
        private List<long> _bizOrgScope;
        /// <summary>
        /// Metadata caches filled on first access by DstFormMetadata and SrcFormMetadata; once a
        /// value is loaded it is kept for the life of the instance.
        /// </summary>
        private FormMetadata _dstFormMetadata;
        private FormMetadata _srcFormMetadata;
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// 插件代理
        /// </summary>
        public WriteOffPlugInProxy PlugInProxy { get; private set; }
        /// <summary>
        /// 对应的平台单据取单数据策略实体
        /// </summary>
        public DynamicObject DataPlicyObject { get; private set; }
        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 指定日期
        /// </summary>
        public DateTime DateDay { get; set; }
        /// <summary>
        /// 计算未审批单据
        /// </summary>
        public bool IsCalcUnApprove { get; set; }
        /// <summary>
        /// 计算关闭的需求单
        /// </summary>
        public bool IsCloseCalc { get; set; }
        /// <summary>
        /// 计算关闭的补货单
        /// </summary>
        public bool IsCloseRoCalc { get; set; }
        /// <summary>
        /// 是否取未发货部分
        /// </summary>
        public bool UnshippedQtyOnly { get; set; }
        /// <summary>
        /// 采购的单据类型
        /// </summary>
        public string[] SrcBillType { get; set; }
        /// <summary>
        /// 取的预测单据类型
        /// </summary>
        public string[] ForecastBilltype { get; set; }
        /// <summary>
        /// 所选择的组织范围
        /// </summary>
        public List<long> BizOrgScope { get; set; }
        /// <summary>
        /// 方案对应的变量项目集
        /// </summary>
        public Dictionary<string, string> SchemeSqlVarItems { get; set; }
        /// <summary>
        /// 预测单分录
        /// </summary>
        public List<long> FoEntryids { get; set; }
        /// <summary>
        /// 销售订单分录
        /// </summary>
        public List<long> SoEntryids { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public List<long> CustomerIds { get; set; }
        /// <summary>
        /// 策略名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Uses the assembly-qualified type name, so each subclass reports a distinct name
                // in the plug-in event arguments.
                return this.GetType().AssemblyQualifiedName;
            }
        }
        /// <summary>
        /// 查询出来的结果数据
        /// </summary>
        public DynamicObjectCollection RelativeDataEntities { get; private set; }
        /// <summary>
        /// 目标单据的元数据定义对象
        /// </summary>
        protected FormMetadata DstFormMetadata
        {
            get
            {
                if (this._dstFormMetadata == null)
                {
                    this._dstFormMetadata = AppMetadataContext.LoadWithNoVerCheck(this.Context, this.DstFormId);
                }
                return this._dstFormMetadata;
            }
        }
        /// <summary>
        /// 源单据的元数据定义对象
        /// </summary>
        protected FormMetadata SrcFormMetadata
        {
            get
            {
                if (this._srcFormMetadata == null)
                {
                    this._srcFormMetadata = AppMetadataContext.LoadWithNoVerCheck(this.Context, this.SrcFormId);
                }
                return this._srcFormMetadata;
            }
        }
        /// <summary>
        /// 目标单据FormID
        /// </summary>
        public string DstFormId { get; private set; }
        /// <summary>
        /// 源单据FormID
        /// </summary>
        public string SrcFormId { get; private set; }

        /// <summary>
        /// 策略初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataPolicy"></param>
        /// <param name="plugInProxy"></param>
        public void Initialize(Context ctx, DynamicObject dataPolicy, WriteOffPlugInProxy plugInProxy)
        {
            // DstFormId_Id and SrcFormId_Id are read with ToString, so the policy record has to
            // carry both values.
            this.Context = ctx;
            this.DataPlicyObject = dataPolicy;
            this.PlugInProxy = plugInProxy;
            this.DstFormId = dataPolicy["DstFormId_Id"].ToString();
            this.SrcFormId = dataPolicy["SrcFormId_Id"].ToString();
        }
        /// <summary>
        /// 执行策略
        /// </summary>
        public void Execute()
        {
            // A subclass that returns true here ends Execute before the plug-in hears anything.
            // After either veto, RelativeDataEntities keeps its previous value, which is null
            // before the first run.
            if (this.BeforeExecuteDataPolicy())
            {
                return;
            }
            if (this.PlugInProxy != null)
            {
                BeforeExecuteDataPolicyEventArgs eventArgs = this.CreateBeforeExecuteDataPolicyEventArgs();
                this.PlugInProxy.FireBeforeExecuteDataPolicy(eventArgs);
                if (eventArgs.Cancel)
                {
                    return;
                }
            }

            // The after-hook runs before the plug-in after-event, so the plug-in sees
            // RelativeDataEntities as the subclass left it.
            this.OnExecuteDataPolicy();
            this.AfterExecuteDataPolicy();
            if (this.PlugInProxy != null)
            {
                AfterExecuteDataPolicyEventArgs eventArgs = this.CreateAfterExecuteDataPolicyEventArgs();
                this.PlugInProxy.FireAfterExecuteDataPolicy(eventArgs);
            }
        }
        /// <summary>
        /// 元数据定义对象执行策略时调用
        /// </summary>
        protected void OnExecuteDataPolicy()
        {
            // When no destination metadata is available, the query is skipped and
            // RelativeDataEntities is left untouched.
            if (this.DstFormMetadata == null)
            {
                return;
            }
            string filterString = string.Empty;
            List<string> dynamicQueryFields = new List<string>();
            // Plug-in fields come first in the select list, followed by the mapping fields from
            // OnPrepareSelectFields.
            if (this.PlugInProxy != null)
            {
                PrepareMemDataPolicyArgs eventArgs = this.CreatePrepareMemDataPolicyArgs();
                this.PlugInProxy.FireOnPrepareMemDataPolicy(eventArgs);
                dynamicQueryFields.AddRange(eventArgs.QueryFieldKeys);
                // The plug-in receives the policy's DstFilter as a starting value, but only the
                // filter it hands back is used; without a plug-in proxy the policy's own filter
                // is used.
                filterString = StringUtils.JoinFilterString(filterString, eventArgs.FilterString, "AND");
            }
            else
            {
                filterString = this.FilterString;
            }
            dynamicQueryFields.AddRange(this.OnPrepareSelectFields());
            QueryBuilderParemeter parameter = new QueryBuilderParemeter
            {
                FormId = this.DstFormId,
                FilterClauseWihtKey = filterString,
                SelectItems = SelectorItemInfo.CreateItems(dynamicQueryFields.ToArray())
            };
            // The hooks run in a fixed order: first the builder parameter, then the SQL
            // parameters, then the built query object. The plug-in gets the query object last, so
            // its changes are applied after the subclass's changes.
            OnPrepareQueryParameter(parameter);

            List<SqlParam> sqlParam = new List<SqlParam>();
            OnPrepareSqlParameter(ref sqlParam);

            QueryObject query = AppServiceContext.QueryService.GetQueryObject(this.Context, parameter);
            OnPrepareQueryObject(query, this.DstFormMetadata.BusinessInfo.GetQueryInfo());
            if (this.PlugInProxy != null)
            {
                PrepareQueryObjectEventArgs eventArgs = this.CreatePrepareQueryObjectEventArgs(query);
                this.PlugInProxy.FireOnPrepareQueryObject(eventArgs);
            }

            // Rows are read into the source entry entity's dynamic type. The SQL text comes from
            // the query object after all hooks, and the parameters come from
            // OnPrepareSqlParameter.
            this.RelativeDataEntities = AppServiceContext.DBService.ExecuteDynamicObject(this.Context, query.ToSqlQueryString(), this.SrcEntryEntity.DynamicObjectType, this.OnPrepareDataEntityTypeMap(), CommandType.Text, sqlParam.ToArray());
            // Reference loading is off by default; a subclass turns it on by overriding
            // IsLoadReferenceData.
            if (this.IsLoadReferenceData)
            {
                AppServiceContext.DBService.LoadReferenceObject(this.Context, this.RelativeDataEntities.ToArray(), this.SrcEntryEntity.DynamicObjectType, true);
            }

            this.BeforeProcessDataEntities(this.RelativeDataEntities);

            // Walks backwards so that RemoveAt on a cancelled row does not shift the rows still to
            // be visited. Example: with three rows and the middle one cancelled, indexes 2, 1 and
            // 0 are visited, and row 1 is removed without skipping row 0.
            for (int i = this.RelativeDataEntities.Count - 1; i >= 0; i--)
            {
                DynamicObject dataEntity = this.RelativeDataEntities[i];
                bool bCancel = false;
                this.PreprocessDataObject(dataEntity, ref bCancel);
                if (bCancel)
                {
                    this.RelativeDataEntities.RemoveAt(i);
                    continue;
                }
                // Each row that is kept is marked dirty through its own entity type.
                dataEntity.GetDataEntityType().SetDirty(dataEntity, true);
            }
        }
        /// <summary>
        /// 创建准备取核销单内存数据集事件参数
        /// </summary>
        /// <returns></returns>
        protected PrepareMemDataPolicyArgs CreatePrepareMemDataPolicyArgs()
        {
            return new PrepareMemDataPolicyArgs(this.Name, this.DstFormMetadata)
            {
                FilterString = this.FilterString
            };
        }
        /// <summary>
        /// 创建预处理QueryObject事件参数
        /// </summary>
        /// <param name="queryObject"></param>
        /// <returns></returns>
        protected PrepareQueryObjectEventArgs CreatePrepareQueryObjectEventArgs(QueryObject queryObject)
        {
            return new PrepareQueryObjectEventArgs(this.Name, this.DstFormMetadata, queryObject);
        }
        /// <summary>
        /// 获取字段映射关系
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<string> GetMappingFields()
        {
            List<string> list = new List<string>();
            // Without a policy record no mapping fields are returned, and the select list then
            // holds only the plug-in's fields.
            if (this.DataPlicyObject != null)
            {
                list.AddRange(WriteOffDataPolicyUtil.GetMappingTargetFields(this.Context, this.DataPlicyObject, null, this.SchemeSqlVarItems, null));
            }
            return list.ToArray();
        }
        /// <summary>
        /// 获取元数据定义表对象
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        protected EntityTable GetQueryTableInfo(QueryInfo queryInfo, Field field)
        {
            // Example: a field whose EntityKey is "FEntity" with suffix "2" maps to the table key
            // "FEntity_2". A blank or whitespace suffix uses the entity key unchanged.
            string entityKey = field.EntityKey;
            if (!string.IsNullOrWhiteSpace(field.Suffix))
            {
                entityKey = entityKey + "_" + field.Suffix;
            }
            return queryInfo.GetEntityTable(entityKey);
        }
        /// <summary>
        /// 创建执行策略前的事件参数
        /// </summary>
        /// <returns></returns>
        protected BeforeExecuteDataPolicyEventArgs CreateBeforeExecuteDataPolicyEventArgs()
        {
            return new BeforeExecuteDataPolicyEventArgs
            {
                Name = this.Name
            };
        }
        /// <summary>
        /// 创建执行策略后的事件参数
        /// </summary>
        /// <returns></returns>
        protected AfterExecuteDataPolicyEventArgs CreateAfterExecuteDataPolicyEventArgs()
        {
            // The after-event gets the same collection instance as RelativeDataEntities, so rows
            // that a plug-in changes or removes change the policy's result.
            AfterExecuteDataPolicyEventArgs result = new AfterExecuteDataPolicyEventArgs
            {
                Name = this.Name,
                DataEntities = this.RelativeDataEntities
            };
            return result;
        }
        /// <summary>
        /// 构造查询前的SQL参数
        /// </summary>
        /// <param name="lstParam"></param>
        protected virtual void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {
        }
        /// <summary>
        /// 加载获得数据对象之后，在放置到集合之前，回调该方法
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="bCancel"></param>
        protected virtual void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Gives each fetched row a new sequential GUID as its Id, written as 32 hexadecimal
            // digits without hyphens. An override calls the base method to keep that Id, or sets
            // bCancel to drop the row from the result.
            dataEntity["Id"] = SequentialGuid.NewGuid().ToString("N");
        }
        /// <summary>
        /// 处理结果集前的扩展事件
        /// </summary>
        /// <param name="processObjects"></param>
        protected virtual void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
        }
        /// <summary>
        /// 准备查询参数时回调的方法
        /// </summary>
        /// <param name="para"></param>
        protected virtual void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
        }
        /// <summary>
        /// 准备QueryObject时回调的方法
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected virtual void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
        }
        /// <summary>
        /// 准备QueryObject时取字段回调的方法
        /// </summary>
        /// <returns></returns>
        protected virtual string[] OnPrepareSelectFields()
        {
            // Defaults to the mapping fields of the policy record.
            return this.GetMappingFields().ToArray();
        }
        /// <summary>
        /// 准备查询参数时回调的方法
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, Type> OnPrepareDataEntityTypeMap()
        {
            // An empty map by default; a subclass can return entries, and they are passed to the
            // row read along with the query.
            return new Dictionary<string, Type>();
        }
        /// <summary>
        /// 查询语句主表元数据定义入口分录对象
        /// </summary>
        protected virtual Entity SrcEntryEntity
        {
            get
            {
                if (this.DataPlicyObject != null)
                {
                    // Resolves the entity named by the policy's SrcControlEntity in the source
                    // form's metadata, and returns null when there is no policy record.
                    return this.SrcFormMetadata.BusinessInfo.GetEntity(this.DataPlicyObject["SrcControlEntity"].ToString());
                }
                return null;
            }
        }
        /// <summary>
        /// 目标动态实体类型过滤条件
        /// </summary>
        protected virtual string FilterString
        {
            get
            {
                if (this.DataPlicyObject != null)
                {
                    // Returns the policy's DstFilter text, or an empty string when there is no
                    // policy record.
                    return this.DataPlicyObject["DstFilter"].ToString();
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 是否需要加载引用对象
        /// </summary>
        protected virtual bool IsLoadReferenceData
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 执行策略前回调
        /// </summary>
        /// <returns></returns>
        protected virtual bool BeforeExecuteDataPolicy()
        {
            // Returning true skips the whole run, including both plug-in events.
            return false;
        }
        /// <summary>
        /// 执行策略后回调
        /// </summary>
        protected virtual void AfterExecuteDataPolicy()
        {
        }
    }
}
