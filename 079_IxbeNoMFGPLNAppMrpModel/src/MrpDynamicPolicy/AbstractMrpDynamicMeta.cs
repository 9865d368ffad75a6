/*
 * Holds the form metadata that one MRP calculation run works against: the calculation, plan order,
 * requirement order and reserve link forms. InitMrpDynamicMeta first builds the calculation
 * metadata for a compute id, which yields a table suffix. It then passes that suffix to the
 * subclass initializers for the other three forms. The table-name properties read physical table
 * names from the assigned metadata, so they only work after initialization. CleanMrpDynamicMeta
 * calls the clean methods for the same four forms, each with its stored metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy
{
    /// <summary>
    /// 计算时动态元数据模块
    /// </summary>
    public abstract class AbstractMrpDynamicMeta : IMrpDynamicMeta
    {
        /// <summary>
        /// MRP数据的表名后缀
        /// </summary>
        public long MrpTableSuffix { get; protected set; }

        /// <summary>
        /// 计算元数据
        /// </summary>
        public FormMetadata MrpCalcMetadata { get; protected set; }
        /// <summary>
        /// 计划订单元数据
        /// </summary>
        public FormMetadata PlanOrderMetadata { get; protected set; }

        /// <summary>
        /// 原始计划订单元数据
        /// </summary>
        public FormMetadata PlanOrderMetadata_Ori { get; protected set; }

        /// <summary>
        /// MRP计算使用的计划订单元数据
        /// </summary>
        public FormMetadata PlanOrderMetadata_Mrp { get; protected set; }

        /// <summary>
        /// 需求元数据
        /// </summary>
        public FormMetadata RequirementOrderMetadata { get; protected set; }

        /// <summary>
        /// 原始需求元数据
        /// </summary>
        public FormMetadata RequirementOrderMetadata_Ori { get; protected set; }

        /// <summary>
        /// MRP计算使用的需求订单元数据
        /// </summary>
        public FormMetadata RequirementOrderMetadata_Mrp { get; protected set; }

        /// <summary>
        /// 预留元数据
        /// </summary>
        public FormMetadata ReserveLinkMeta { get; protected set; }

        /// <summary>
        /// 预留元数据
        /// </summary>
        public FormMetadata ReserveLinkMeta_Ori { get; protected set; }

        /// <summary>
        /// 预留关系数据元数据
        /// </summary>
        public FormMetadata ReserveLinkMetaData_MRP { get; protected set; }

        /// <summary>
        /// 预留元数据的主表标记
        /// </summary>
        public virtual string T_PLN_RESERVELINK
        {
            get
            {
                // This reads the table of the "FBillHead" entity from ReserveLinkMeta, not from
                // the _Ori or _MRP variants. The property is virtual, so a subclass can return a
                // different table.
                return this.ReserveLinkMeta.BusinessInfo.GetEntity("FBillHead").TableName;
            }
        }

        /// <summary>
        /// 预留的子表标记
        /// </summary>
        public virtual string T_PLN_RESERVELINKENTRY
        {
            get
            {
                return this.ReserveLinkMeta.BusinessInfo.GetEntity("FEntity").TableName;
            }
        }
        /// <summary>
        /// 计划订单主表的表标记
        /// </summary>
        public virtual string T_PLN_PLANORDER
        {
            get
            {
                // Plan order table names come from PlanOrderMetadata. The "FBillHead", "FEntity"
                // and "FEntityCoby" entities map to the head, child-item and co-product tables.
                return this.PlanOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
            }
        }

        /// <summary>
        /// 计划订单子项明细表的表标记
        /// </summary>
        public virtual string T_PLN_PLBOMENTRY
        {
            get
            {
                return this.PlanOrderMetadata.BusinessInfo.GetEntity("FEntity").TableName;
            }
        }

        /// <summary>
        /// 计划订单联副产品表的表标记
        /// </summary>
        public virtual string T_PLN_PLCOBYENTRY
        {
            get
            {
                return this.PlanOrderMetadata.BusinessInfo.GetEntity("FEntityCoby").TableName;
            }
        }

        /// <summary>
        /// 计算中的需求订单表名
        /// </summary>
        public virtual string T_PLN_REQUIREMENTORDER
        {
            get
            {
                return this.RequirementOrderMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
            }
        }

        /// <summary>
        /// 预留关系元数据业务结构子集
        /// </summary>
        private BusinessInfo reserveLinkSubBusinessInfo = null;
        /// <summary>
        /// 预留关系元数据业务结构子集
        /// </summary>
        public BusinessInfo ReserveLinkSubBunsinessInfo_MRP 
        { 
            get
            {
                // The subset is built once, on first read, and then kept even if
                // ReserveLinkMetaData_MRP is replaced later. It has no locking, and it needs
                // ReserveLinkMetaData_MRP to be assigned first.
                if(this.reserveLinkSubBusinessInfo == null)
                {
                    var selectFormList = new List<string>();
                    selectFormList.Add("FSRCFORMID");
                    selectFormList.Add("FSRCINTERID");
                    selectFormList.Add("FSRCENTRYID");
                    selectFormList.Add("FSRCBILLNO");

                    selectFormList.Add("FPARENTFORMID");
                    selectFormList.Add("FPARENTINTERID");
                    selectFormList.Add("FPARENTENTRYID");

                    selectFormList.Add("FDEMANDFORMID");
                    selectFormList.Add("FDEMANDINTERID");
                    selectFormList.Add("FDemandENTRYID");
                    selectFormList.Add("FBOMENTRYID");
                    selectFormList.Add("FMATERIALID");
                    selectFormList.Add("FPRIORITY");
                    selectFormList.Add("FSrcFomIdPriority");

                    selectFormList.Add("FSUPPLYFORMID");
                    selectFormList.Add("FSUPPLYINTERID");
                    selectFormList.Add("FSUPPLYENTRYID");
                    selectFormList.Add("FBASESUPPLYQTY");
                    selectFormList.Add("FYieldRate");
                    selectFormList.Add("FLINKTYPE");
                    // The result holds only the listed source, parent, demand, supply, quantity
                    // and link-type fields of the MRP reserve link form.
                    reserveLinkSubBusinessInfo = ReserveLinkMetaData_MRP.BusinessInfo.GetSubBusinessInfo(selectFormList);
                }
                return reserveLinkSubBusinessInfo;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId"></param>
        public void InitMrpDynamicMeta(Context ctx, string computeId)
        {
            // The calculation metadata must come first, because it produces the suffix that the
            // three subclass initializers use.
            this.MrpTableSuffix = InitMrpCalcMetadata(ctx, computeId);
            InitPlanOrderMetadata(ctx, this.MrpTableSuffix);
            InitROMetadata(ctx, this.MrpTableSuffix);
            InitReserveLinkMetadata(ctx, this.MrpTableSuffix);
        }

        /// <summary>
        /// 初始化计算运行时动态元数据模块
        /// </summary>
        public long InitMrpCalcMetadata(Context ctx, string computeId)
        {
            long tableSuffix = 0;

            // The suffix starts at 0 and takes whatever value the utility writes through the ref
            // parameter. That value becomes MrpTableSuffix.
            this.MrpCalcMetadata = MrpTableManageUtil.CreateMrpCalcMetadata(ctx, computeId, ref tableSuffix);

            return tableSuffix;
        }

        /// <summary>
        /// 初始化计划订单元数据
        /// </summary>
        public abstract void InitPlanOrderMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 初始化需求订单元数据
        /// </summary>
        public abstract void InitROMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 初始化预留关系数据元数据
        /// </summary>
        public abstract void InitReserveLinkMetadata(Context ctx, long tableSuffix);

        /// <summary>
        /// 清空MRP计算元数据对应数据库表
        /// </summary> 
        public virtual void CleanMrpCalcMetaTable(Context ctx, FormMetadata mrpCalcMetadata)
        {
            // One TRUNCATE statement is built for each table name that belongs to the given
            // calculation metadata.
            List<String> lstTableNames = MrpTableManageUtil.GetMrpCalcMetadataTableNames(mrpCalcMetadata);

            List<String> sqlBuilders = new List<string>();
            foreach (String tableName in lstTableNames)
            {
                sqlBuilders.Add(string.Format("TRUNCATE TABLE {0};", tableName));
            }
            // The batch size equals the statement count, so every truncate is sent in a single
            // batch.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, sqlBuilders, sqlBuilders.Count());

            // The table is closed using the stored MrpTableSuffix, not a suffix taken from the
            // mrpCalcMetadata argument.
            MrpTableManageUtil.CloseMetadataTable(ctx, this.MrpTableSuffix);
        }

        /// <summary>
        /// 清空计划订单元数据对应表
        /// </summary>
        public abstract void CleanPlanOrderMetaTable(Context ctx, FormMetadata planOrderMetadata);

        /// <summary>
        /// 清空需求订单对应数据库
        /// </summary>
        public abstract void CleanROMetaTable(Context ctx, FormMetadata roMetadata);

        /// <summary>
        /// 清空预留关系表对应的数据
        /// </summary>
        public abstract void CleanReserveLinkMetaTable(Context ctx, FormMetadata reserveLinkMetadata);

        /// <summary>
        /// 清空动态元数据模块
        /// </summary>
        public void CleanMrpDynamicMeta(Context ctx)
        {
            // The calculation tables are cleaned first, then plan orders, requirement orders and
            // reserve links. Each clean method receives the main metadata property, not the _Ori
            // or _Mrp variant.
            CleanMrpCalcMetaTable(ctx, this.MrpCalcMetadata);
            CleanPlanOrderMetaTable(ctx, this.PlanOrderMetadata);
            CleanROMetaTable(ctx, this.RequirementOrderMetadata);
            CleanReserveLinkMetaTable(ctx, this.ReserveLinkMeta);
        }

    }
}
