/*
 * Holds one group of MRP net demand rows in computation order, together with the plan order row,
 * requirement row and BOM expansion results produced for that group. The first constructor call
 * builds one static comparer from the demand entity in the global MRP metadata, ordering by
 * Priority descending, DemandDate ascending, relation bill number, entry id and inter id
 * ascending, then SrcEntryId descending. Each group passes itself as the comparer of its
 * SortedSet, and Compare applies the static comparer to each row's owner demand entity.
 * FillDemandData adds rows and sets HeadRow to the first row in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 需求按照计算规则排序输出
    /// </summary>
    [Serializable]
    public class MrpNetDemandContextGroup : IComparer<MrpNetDemandContext>
    {
        #region  构造函数

        static  MrpNetDemandContextGroup()
        {
        }

        public MrpNetDemandContextGroup(IExtendServiceProvider serviceProvider)
        {
            // The comparer is static and built only while it is null, so metadata from the first
            // constructed group serves every later group.
            if (_computeOrderComparer == null)
            {
                var option = serviceProvider.GetService<MrpGlobalDataContext>();
                var demandEntity = option.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FDemandEntity");
                _computeOrderComparer = ComparerBuilderBase.CreateDynamicObjectComparer<DynamicObject>(demandEntity.DynamicObjectType,
                    "Priority DESC," +
                    "DemandDate ASC," +
                    "RelationBillNo ASC," +
                    "RelationEntryId ASC," +
                    "RelationInterId ASC," +
                    "SrcEntryId DESC");
            }

            // A SortedSet drops any row that compares equal to one already held, so two rows whose
            // demand entities match on all six sort fields keep only the first added.
            MrpNetDemandContextRows = new SortedSet<MrpNetDemandContext>(this);
            BomExpandResultList = new List<DynamicObject>();
        }

        #endregion

        #region 属性

        private static IComparer<DynamicObject> _computeOrderComparer;

        /// <summary>
        /// 物料需求运算的数据行
        /// </summary>
        /// <remarks>采用排序集合进行保存</remarks>
        public SortedSet<MrpNetDemandContext> MrpNetDemandContextRows { get; private set; }

        /// <summary>
        /// 头部数据：当前物料需求组中的首个数据行
        /// </summary>
        public MrpNetDemandContext HeadRow { get; set; }

        /// <summary>
        /// 计划订单行：
        /// 1、计划订单行，对应首个物料需求运算数据行的计划订单行
        /// </summary>
        public DynamicObject PlanOrderItem { get; set; }

        /// <summary>
        /// 需求单据行
        /// 1、需求组中的需求单据行，对应其所有头部数据行一致
        /// </summary>
        public DynamicObject RequirementOrderItem { get; set; }

        /// <summary>
        /// BOM展开结果
        /// 1、BOM展开的结果行，按展开的顺序进行保存
        /// </summary>
        public List<DynamicObject> BomExpandResultList { get; set; }
        #endregion

        /// <summary>
        /// 添加待展开数据行
        /// </summary>
        /// <param name="demandRows">物料需求数据行集合</param>
        public void FillDemandData(IEnumerable<MrpNetDemandContext> demandRows)
        {
            foreach (var lineRow in demandRows)
            {
                MrpNetDemandContextRows.Add(lineRow);
            }

            // Enumerable.First throws on an empty set, so at least one row must have been added by
            // this or an earlier call.
            HeadRow = MrpNetDemandContextRows.First();
        }

        /// <summary>
        /// 排队顺序比较器实现
        /// </summary>
        public int Compare(MrpNetDemandContext x, MrpNetDemandContext y)
        {
            // Rows that share the same owner demand context compare equal and so collapse to one
            // entry in the set.
            return _computeOrderComparer.Compare(x.OwnerDemandContext.DemandDataEntity, y.OwnerDemandContext.DemandDataEntity);
        }
    }
}
