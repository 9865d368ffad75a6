/*
 * Defines the shared plumbing for helpers that write back against requirement orders and their
 * reserve links. Subclasses override GetLinkRoBill and GetReserveWriteDownInfo with the rules for
 * one document pair. The base supplies lazily cached metadata for reserve links and requirement
 * orders, a lookup of requirement orders that still have remaining quantity, and two wrappers over
 * the trace-instance utility. A subclass typically calls GetInstanceEntry first and then passes
 * its rows to FindSrcEntryIds to map target entries back to source entries.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    /// <summary>
    /// 写回需求关系基类，通过“写回创建参数”中获取源单ID、目的单ID、资源清单等数据，具体写回规则在子类中实现
    /// </summary>
    public abstract class AbstractWtiteDownHelper
    {
        /// <summary>
        /// 需求关系元数据信息
        /// </summary>
        private FormMetadata _reserveLinkMetadata = null;
        
        /// <summary>
        /// Requirement order metadata, filled on the first call to RequirementMetadata and reused
        /// afterwards by the same instance.
        /// </summary>
        private FormMetadata _requirementMetadata = null;
        /// <summary>
        /// 当前源单FormId
        /// 例如表头写回需求关系：生产投料，销售出库，采购退料...
        /// </summary>
        public virtual string SourceFormId { get; set; }
        /// <summary>
        /// 当前传算FormId
        /// 例如：采购入库，生产入库,收料/退料通知...
        /// </summary>
        public virtual string DestFormId { get; set; }

        /// <summary>
        /// 需求关系元数据信息
        /// </summary>
        public FormMetadata ReserveLinkMetadata(Context ctx)
        {
            // Loads the metadata once per helper instance; later calls return the cached object
            // whatever context they pass.
            if (_reserveLinkMetadata == null)
            {
                _reserveLinkMetadata = AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_RESERVELINK) as FormMetadata;
            }
            return _reserveLinkMetadata;
        }
        /// <summary>
        /// 需求单元数据信息
        /// </summary>
        public FormMetadata RequirementMetadata(Context ctx)
        {
            if (_requirementMetadata == null)
            {
                _requirementMetadata = AppServiceContext.MetadataService.Load(ctx, FormIdConst.PLN_REQUIREMENTORDER) as FormMetadata;
            }
            return _requirementMetadata;
        }

        /// <summary>
        /// 获取需求关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryIds">当前表分录Ids</param>
        /// <returns></returns>
        public virtual Dictionary<long, IEnumerable<ROWriteDownItem>> GetLinkRoBill(Context ctx, IEnumerable<long> entryIds)
        {
            // The base returns null rather than an empty dictionary, so callers of a helper that
            // does not override this must handle null.
            return null;
        }

        /// <summary>
        /// 修复当前单据
        /// </summary>
        public virtual void RepairCurrentBills(Context ctx, Dictionary<long, IEnumerable<ROWriteDownItem>> linkRoRows, Field srcOrgField, Field destOrgField, List<DynamicObject> operationItems)
        {
        }

        /// <summary>
        /// 获取供给关系信息
        /// </summary>
        /// <param name="linkRoIds"></param>
        /// <returns></returns>
        protected Dictionary<long, DynamicObject> GetLinkRoInfos(Context ctx, List<long> linkRoIds)
        {
            // An empty input returns an empty dictionary without running a query.
            Dictionary<long, DynamicObject> keyValuePairs = new Dictionary<long, DynamicObject>();
            if (ListUtils.IsEmpty(linkRoIds))
            {
                return keyValuePairs;
            }
            // Duplicates are removed before the ids are sent as a table parameter, so each id is
            // joined once.
            long[] spFId = linkRoIds.Distinct().ToArray();

            //构造一个虚、临时表 去存储id值
            string groupTempTableName = StringUtils.GetSqlWithCardinality(spFId.Length, "@spFId", 1, true);


            // FReMainBaseQty is aliased to FBaseQty, so callers read the remaining base quantity
            // under the name FBaseQty.
            List<string> fieldKeys = new List<string>();
            fieldKeys.Add("FID");
            fieldKeys.Add("FReMainBaseQty AS FBaseQty");

            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = FormIdConst.PLN_REQUIREMENTORDER;
            parameter.SelectItems = SelectorItemInfo.CreateItems(fieldKeys.ToArray());
            // Only requirement orders with remaining base quantity above zero are returned, so ids
            // without remaining quantity are simply absent from the result.
            parameter.FilterClauseWihtKey = " FReMainBaseQty>0 ";
            // Joins the id table parameter to the requirement order on FID, which limits the query
            // to the requested ids.
            ExtJoinTableDescription tempDesc = new ExtJoinTableDescription
            {
                TableName = groupTempTableName,
                TableNameAs = "sp",
                FieldName = "FID",
                ScourceKey = "FID"
            };
            parameter.ExtJoinTables.Add(tempDesc);
            parameter.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_inttable, spFId));

            var linkRoRows = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, parameter);

            // Keeps the first row for each FID, so the result has exactly one entry per
            // requirement order found.
            keyValuePairs = linkRoRows.GroupBy(g => g.GetDynamicValue<long>("FID", 0)).ToDictionary(d => d.Key, v => v.First());
            return keyValuePairs;
        }

        /// <summary>
        /// 通过资源清单信息获取供需关系的信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reserveArgs">资源清单信息</param>
        /// <returns></returns>
        public virtual Dictionary<string, IEnumerable<DynamicObject>> GetReserveWriteDownInfo(Context ctx, List<GetReserveArgs> reserveArgs)
        {
            // The base returns null; only overriding helpers build the keyed reserve information.
            return null;
        }

        /// <summary>
        /// 根据目标单分录ids查询虚拟实例并转换成DynamicObject类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">源单分录Ids</param>
        /// <param name="tTable">目标单分录数据表</param>
        /// <param name="sTable">源单分录数据表</param>
        /// <returns>返回实例关系的ids,如：FInstanceType（1，3），FInstanceIDField(1000,2000)</returns>
        protected IEnumerable<DynamicObject> GetInstanceEntry(Context ctx, IEnumerable<long> entryIds, string tTable, string sTable)
        {
            IEnumerable<DynamicObject> instanceRows = new List<DynamicObject>();
            // If any input is empty or blank, the method returns an empty list without calling the
            // trace utility.
            if (ListUtils.IsEmpty(entryIds) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(tTable) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sTable))
            {
                return instanceRows;
            }
            instanceRows = TraceInstanceUtil.GetInstanceEntryByTgt(ctx, entryIds, tTable, sTable);
            return instanceRows;
        }

        /// <summary>
        /// 通过目标单Ids反查需求单分录ids
        /// </summary>
        /// <param name="tIds">目标单分录Ids</param>
        /// <param name="sTableName">需求单分录数据表</param>
        /// <param name="tTableName">目标单分录数据表</param>
        /// <param name="instanceRows">虚拟实例集合</param>
        /// <returns>返回需求的ids 如：（1000，｛2000,3000,4000｝）1000是目标单分录ID，2000，3000，4000 为对应需求单分录Id</returns>
        protected Dictionary<long, List<long>> FindSrcEntryIds(IEnumerable<long> tIds, string sTableName, string tTableName, IEnumerable<DynamicObject> instanceRows)
        {

            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            // Any empty argument, including an empty set of instance rows, yields an empty map, so
            // callers can skip their own checks.
            if (ListUtils.IsEmpty(tIds) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sTableName) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(tTableName) || ListUtils.IsEmpty(instanceRows))
            {
                return result;
            }
            result = TraceInstanceUtil.GetSIdByTId(tIds, sTableName, tTableName, instanceRows);
            return result;
        }
    }
}
