/*
 * Builds three metadata variants each for the plan order, the requirement order and the reserve
 * link in a simulation run. These are a simulation form bound to suffixed tables, the execution
 * form loaded without version check, and an MRP form copy whose entity tables are redirected to
 * the simulation tables. The Clean methods drop every physical table of a given metadata through
 * the temporary table service. The table-name properties throw when the base value is still the
 * fixed execution table name, so the simulation run cannot resolve to those tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.SimMrp
{
    /// <summary>
    ///  模拟订单的动态元数据
    /// </summary>
    public class SimMrpDynamicMeta : AbstractMrpDynamicMeta
    {
        /// <summary>
        /// The suffix is passed as its decimal string, so suffix 12 names tables built for that
        /// run. The simulation metadata must be assigned before step 3, because CreateMrpCopyMeta
        /// reads its entity table names.
        /// </summary>
        public override void InitPlanOrderMetadata(Context ctx, long tableSuffix)
        {
            // 1.加载计划订单-模拟元数据
            PlanOrderMetadata = AppServiceContext.CreateMetaDataWithDynamicTable(ctx, "SIM_PLANORDER", tableSuffix.ToString());

            // 2.加载计划订单-执行元数据
            PlanOrderMetadata_Ori = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANORDER");

            // 3.MRP专用的订单Meta
            PlanOrderMetadata_Mrp = CreateMrpCopyMeta(ctx, "MRP_PLANORDER", PlanOrderMetadata);
        }

        /// <summary>
        /// This follows the same three-step order as the plan order: simulation form, execution
        /// form, then an MRP copy built from the simulation form.
        /// </summary>
        public override void InitROMetadata(Context ctx, long tableSuffix)
        {
            // 1.加载需求源头-模拟元数据
            RequirementOrderMetadata = AppServiceContext.CreateMetaDataWithDynamicTable(ctx, "SIM_REQUIREMENTORDER", tableSuffix.ToString());

            // 2.加载需求源头-执行元数据
            RequirementOrderMetadata_Ori = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_REQUIREMENTORDER");

            // 3.MRP专用的元数据
            RequirementOrderMetadata_Mrp = CreateMrpCopyMeta(ctx, "MRP_REQUIREMENTORDER", RequirementOrderMetadata);
        }

        /// <summary>
        /// The MRP copy is stored in ReserveLinkMetaData_MRP, which is spelled differently from the
        /// other two reserve link fields.
        /// </summary>
        public override void InitReserveLinkMetadata(Context ctx, long tableSuffix)
        {
            // 1.加载预留关系-模拟元数据
            ReserveLinkMeta = AppServiceContext.CreateMetaDataWithDynamicTable(ctx, "SIM_RESERVELINK", tableSuffix.ToString());

            // 2.加载预留关系-执行元数据
            ReserveLinkMeta_Ori = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_RESERVELINK");

            // 3.MRP专用的元数据
            ReserveLinkMetaData_MRP = CreateMrpCopyMeta(ctx, "MRP_RESERVELINK", ReserveLinkMeta);
        }

        public override void CleanPlanOrderMetaTable(Context ctx, FormMetadata planOrderMetadata)
        {
            var tables = AppServiceContext.GetMetadataTableNames(planOrderMetadata);

            // Metadata with no tables returns without asking for the temporary table service.
            if (ListUtils.IsEmpty(tables))
            {
                return;
            }

            var tempTbService = AppServiceContext.GetService<ITemporaryTableService>();
            // Wrapping the names in a HashSet means a table name listed twice is passed only once.
            tempTbService.DropTable(ctx, new HashSet<string>(tables));
        }

        /// <summary>
        /// This works like CleanPlanOrderMetaTable, applied to the requirement order metadata it
        /// receives.
        /// </summary>
        public override void CleanROMetaTable(Context ctx, FormMetadata roMetadata)
        {
            var tables = AppServiceContext.GetMetadataTableNames(roMetadata);
            if (ListUtils.IsEmpty(tables))
            {
                return;
            }

            var tempTbService = AppServiceContext.GetService<ITemporaryTableService>();
            tempTbService.DropTable(ctx, new HashSet<string>(tables));
        }

        /// <summary>
        /// This works like CleanPlanOrderMetaTable, applied to the reserve link metadata it
        /// receives.
        /// </summary>
        public override void CleanReserveLinkMetaTable(Context ctx, FormMetadata reserveLinkMetadata)
        {
            var tables = AppServiceContext.GetMetadataTableNames(reserveLinkMetadata);
            if (ListUtils.IsEmpty(tables))
            {
                return;
            }

            var tempTbService = AppServiceContext.GetService<ITemporaryTableService>();
            tempTbService.DropTable(ctx, new HashSet<string>(tables));
        }

        public override string T_PLN_PLANORDER
        {
            get
            {
                var tb = base.T_PLN_PLANORDER;
                // The comparison ignores case, so "t_pln_planorder" also throws. Any other name,
                // such as a suffixed simulation table, is returned unchanged.
                if (StringUtils.EqualsIgnoreCase(tb, "T_PLN_PLANORDER"))
                {
                    throw new Exception("SIM_T_PLN_PLANORDER");
                }

                return tb;
            }
        }

        public override string T_PLN_RESERVELINK
        {
            get
            {
                // The same guard applies here: the execution table name throws and any other name
                // passes through.
                var tb = base.T_PLN_RESERVELINK;
                if (StringUtils.EqualsIgnoreCase(tb, "T_PLN_RESERVELINK"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINK");
                }

                return tb;
            }
        }

        public override string T_PLN_PLBOMENTRY
        {
            get
            {
                var tb = base.T_PLN_PLBOMENTRY;
                if (StringUtils.EqualsIgnoreCase(tb, "T_PLN_PLBOMENTRY"))
                {
                    throw new Exception("SIM_T_PLN_PLBOMENTRY");
                }

                return tb;
            }
        }

        public override string T_PLN_RESERVELINKENTRY
        {
            get
            {
                var tb = base.T_PLN_RESERVELINKENTRY;
                if (StringUtils.EqualsIgnoreCase(tb, "T_PLN_RESERVELINKENTRY"))
                {
                    throw new Exception("SIM_T_PLN_RESERVELINKENTRY");
                }

                return tb;
            }
        }

        private FormMetadata CreateMrpCopyMeta(Context ctx, string mrpFromId, FormMetadata srcFormMeta)
        {
            // 1.先加载原来的元数据
            var mrpBaseMeta = AppMetadataContext.LoadWithNoVerCheck(ctx, mrpFromId);

            // 2.修改实体数据的表名（只改下面的实体数据）
            var resultFormMeta = (FormMetadata) ObjectUtils.CreateCopy(mrpBaseMeta);
            // Entities are keyed by Key. Duplicate keys in the source metadata would make
            // ToDictionary throw.
            var srcEntryMeta = srcFormMeta.BusinessInfo.Entrys.ToDictionary(d => d.Key);
            foreach (var entryMeta in resultFormMeta.BusinessInfo.Entrys)
            {
                // An entity in the MRP form with no matching key in the source keeps its own table
                // name. Source entities that are absent from the MRP form are ignored.
                if (srcEntryMeta.Keys.Contains(entryMeta.Key))
                {
                    entryMeta.TableName = srcEntryMeta[entryMeta.Key].TableName;
                }
            }

            // This is called with true after the table names are changed. Its return value is not
            // kept.
            resultFormMeta.BusinessInfo.GetDynamicObjectType(true);
            return resultFormMeta;
        }
    }
}
