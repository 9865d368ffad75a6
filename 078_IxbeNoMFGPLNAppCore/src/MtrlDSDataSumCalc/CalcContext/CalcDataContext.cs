/*
 * Holds the per-run state shared by the engine, the logic units and the data policies of one
 * calculation. The constructor reads the collection mode and two MTO stock parameters, creates
 * empty in-memory lists for detail, summary and aux-property rows, and reserves seven fresh
 * temporary table names. It also keeps a second set of seven names, the TS_ properties. These
 * default to fixed table names, and when IsSimMrp is true they are replaced by names passed in the
 * operate option. The engine truncates and drops the seven T_ tables once a run ends, whether it
 * succeeds or not.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System.ComponentModel.Design;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext
{
    /// <summary>
    /// 计算数据上下文
    /// </summary>
    public class CalcDataContext
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeId"></param>
        /// <param name="isSimMrp"></param>
        /// <param name="option"></param>
        public CalcDataContext(Context ctx, string computeId, bool isSimMrp, OperateOption option)
        {
            this.ComputeId = computeId;
            this.IsSimMrp = isSimMrp;
            //物料多供需收集模式：0表示优先内存，1表示优先数据库
            this.DSCollectMemoryModel = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNRptParamSet", "DSCollectMemoryModel", "0");
            // The parameters are read for this compute id. A null or empty result makes both flags
            // below false, without the field reads being attempted.
            var dyMtonstock = AppServiceContext.GetService<IMTOINVAdjustService>().GetPlanScheduleMtoParam(ctx, computeId);
            // True only when the parameter object exists and FMTOINVEMPTYMAPANY converts to the
            // string "1". For example, a stored 1 gives "1" and true, while 0 or a null field
            // gives false.
            this.MTOINVEmptyMapAny = !ObjectUtils.IsNullOrEmpty(dyMtonstock) && Convert.ToString(dyMtonstock["FMTOINVEMPTYMAPANY"]).Equals("1");
            // Same rule as the flag above, applied to FAUTOAUDITMTOINVCON.
            this.AutoAuditMTOINVCON = !ObjectUtils.IsNullOrEmpty(dyMtonstock) && Convert.ToString(dyMtonstock["FAUTOAUDITMTOINVCON"]).Equals("1");

            // The three lists are created empty here, so policies and units can add to them
            // without null checks.
            this.OrginalDetailDatas = new List<DynamicObject>();
            this.OrginalSummaryDatas = new List<DynamicObject>();
            this.OrginalAuxpropDatas = new List<DynamicObject>();

            // Each call reserves a separate temporary name for this context. These names are
            // copied into each data policy's query option, and the engine drops all seven at the
            // end of Run or RunBS.
            this.T_MRP_DEMANDDATA = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_DEMANDDATA_F = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_RESERVELINK = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_RESERVELINKENTRY = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_SUPPLYDATA = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_MATERIALDATA = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            this.T_MRP_MATERIALDATA_C = AppServiceContext.DBService.CreateTemporaryTableName(ctx);

            // The TS_ properties name the fixed tables directly unless the IsSimMrp branch below
            // replaces them.
            this.TS_MRP_DEMANDDATA = "T_MRP_DEMANDDATA";
            this.TS_MRP_DEMANDDATA_F = "T_MRP_DEMANDDATA_F";
            this.TS_MRP_RESERVELINK = "T_MRP_RESERVELINK";
            this.TS_MRP_RESERVELINKENTRY = "T_MRP_RESERVELINKENTRY";
            this.TS_MRP_SUPPLYDATA = "T_MRP_SUPPLYDATA";
            this.TS_MRP_MATERIALDATA = "T_MRP_MATERIALDATA";
            this.TS_MRP_MATERIALDATA_C = "T_MRP_MATERIALDATA_C";

            // Only in this mode do the option's variables decide the TS_ names. Otherwise the
            // fixed names set above stay in place for the whole run.
            if (this.IsSimMrp)
            {
                string _TS_MRP_DEMANDDATA = string.Empty;
                string _TS_MRP_DEMANDDATA_F = string.Empty;
                string _TS_MRP_RESERVELINK = string.Empty;
                string _TS_MRP_RESERVELINKENTRY = string.Empty;
                string _TS_MRP_SUPPLYDATA = string.Empty;
                string _TS_MRP_MATERIALDATA = string.Empty;
                string _TS_MRP_MATERIALDATA_C = string.Empty;

                // Each name is read from the option variable whose key matches the property name,
                // e.g. "TS_MRP_SUPPLYDATA" feeds TS_MRP_SUPPLYDATA.
                option.TryGetVariableValue<string>("TS_MRP_DEMANDDATA", out _TS_MRP_DEMANDDATA);
                option.TryGetVariableValue<string>("TS_MRP_DEMANDDATA_F", out _TS_MRP_DEMANDDATA_F);
                option.TryGetVariableValue<string>("TS_MRP_RESERVELINK", out _TS_MRP_RESERVELINK);
                option.TryGetVariableValue<string>("TS_MRP_RESERVELINKENTRY", out _TS_MRP_RESERVELINKENTRY);
                option.TryGetVariableValue<string>("TS_MRP_SUPPLYDATA", out _TS_MRP_SUPPLYDATA);
                option.TryGetVariableValue<string>("TS_MRP_MATERIALDATA", out _TS_MRP_MATERIALDATA);
                option.TryGetVariableValue<string>("TS_MRP_MATERIALDATA_C", out _TS_MRP_MATERIALDATA_C);

                // The values are assigned exactly as the lookups returned them, replacing the
                // defaults set above. The T_ temporary names are not affected by this branch.
                this.TS_MRP_DEMANDDATA = _TS_MRP_DEMANDDATA;
                this.TS_MRP_DEMANDDATA_F = _TS_MRP_DEMANDDATA_F;
                this.TS_MRP_RESERVELINK = _TS_MRP_RESERVELINK;
                this.TS_MRP_RESERVELINKENTRY = _TS_MRP_RESERVELINKENTRY;
                this.TS_MRP_SUPPLYDATA = _TS_MRP_SUPPLYDATA;
                this.TS_MRP_MATERIALDATA = _TS_MRP_MATERIALDATA;
                this.TS_MRP_MATERIALDATA_C = _TS_MRP_MATERIALDATA_C;
            }
        }

        /// <summary>
        /// 计划方案内码
        /// </summary>
        public string ComputeId { get; set; }


        /// <summary>
        /// 按字段分组方式
        /// </summary>
        public List<EnumConst.SummaryGroup> SummaryGroups { get; set; }

        /// <summary>
        /// 物控多供需收集中间数据模式 ：0表示优先内存；1表示优先数据库
        /// </summary>
        public string DSCollectMemoryModel { get; private set; }

        /// <summary>
        /// 需求和供应逻辑中需要存储的数据
        /// </summary>
        public List<DynamicObject> OrginalDetailDatas { get; set; }

        /// <summary>
        /// 原始汇总数据的中间数据，逻辑会用到。
        /// </summary>
        public List<DynamicObject> OrginalSummaryDatas { get; set; }

        /// <summary>
        /// 原始辅助属性汇总层1的数据的中间数据，逻辑会用到。
        /// </summary>
        public List<DynamicObject> OrginalAuxpropDatas { get; set; }

        #region 所有物理表临时表

        /// <summary>
        /// 需求临时表名
        /// </summary>
        public string T_MRP_DEMANDDATA { get; set; }

        /// <summary>
        /// 需求附加临时表名
        /// </summary>
        public string T_MRP_DEMANDDATA_F { get; set; }

        /// <summary>
        /// 预留关系临时表
        /// </summary>
        public string T_MRP_RESERVELINK { get; set; }

        /// <summary>
        /// 预留分录临时表
        /// </summary>
        public string T_MRP_RESERVELINKENTRY { get; set; }

        /// <summary>
        /// 供应临时表名
        /// </summary>
        public string T_MRP_SUPPLYDATA { get; set; }

        /// <summary>
        /// 物料计划数据临时表
        /// </summary>
        public string T_MRP_MATERIALDATA { get; set; }

        /// <summary>
        /// 物料计划数据C部分临时表
        /// </summary>
        public string T_MRP_MATERIALDATA_C { get; set; }

        #endregion

        /// <summary>
        /// 是否为个性化MRP
        /// </summary>
        public bool IsSimMrp { get; set; }

        /// <summary>
        /// 计划参数启用MTO库存结存，启用无需求POS调整
        /// </summary>
        public bool MTOINVEmptyMapAny { get; set; }

        /// <summary>
        /// 计划参数启用MTO库存结存，是否自动审核MTO库存结存
        /// </summary>
        public bool AutoAuditMTOINVCON { get; set; }

        /// <summary>
        /// 需求临时表名，未经处理的原名
        /// </summary>
        public string TS_MRP_DEMANDDATA { get; private set; }

        /// <summary>
        /// 需求附加临时表名，未经处理的原名
        /// </summary>
        public string TS_MRP_DEMANDDATA_F { get; private set; }

        /// <summary>
        /// 预留关系临时表，未经处理的原名
        /// </summary>
        public string TS_MRP_RESERVELINK { get; private set; }

        /// <summary>
        /// 预留分录临时表，未经处理的原名
        /// </summary>
        public string TS_MRP_RESERVELINKENTRY { get; private set; }

        /// <summary>
        /// 供应临时表名，未经处理的原名
        /// </summary>
        public string TS_MRP_SUPPLYDATA { get; private set; }

        /// <summary>
        /// 物料计划数据临时表，未经处理的原名
        /// </summary>
        public string TS_MRP_MATERIALDATA { get; private set; }

        /// <summary>
        /// 物料计划数据C部分临时表，未经处理的原名
        /// </summary>
        public string TS_MRP_MATERIALDATA_C { get; private set; }
    }
}
