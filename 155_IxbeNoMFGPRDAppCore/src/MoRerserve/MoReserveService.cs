// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoReserveService to (056 MFGServiceFactory.cs).
// Reads are written over the PRD tables the tree names; members whose work is an engine not in the tree, or that no
// caller in the tree calls, refuse with PRDAppCoreErrors (see PRDAppCoreErrors.cs).
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.Line;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Transactions;
using System;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS.App.Data;

namespace IxbeNo.MFG.PRD.App.Core.MoRerserve
{
    public class MoReserveService : IMoReserveService
    {
        public DynamicObjectCollection GetMrpPPBomDatas(Context ctx, List<DynamicObject> isSelectPPBOMDatas)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetMrpPPBomDatas");
        }

        public DynamicObjectCollection GetPPBomEntryDatas(Context ctx, List<long> ppbomEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetPPBomEntryDatas");
        }

        public DynamicObjectCollection GetReserveLinkDatas(Context ctx, List<string> strPPbomeEntryIds)
        {
            // The reserve links whose demand is one of these material-list rows (080 MoReserve groups by FDEMANDENTRYID and
            // sums FBASEQTY); tables and columns as 058 BillLotPicker reads them.
            List<string> ids = (strPPbomeEntryIds ?? new List<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            if (ids.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = @"SELECT T1.FDEMANDFORMID, T1.FDEMANDENTRYID, T1.FRESERVETYPE, T2.FENTRYID, T2.FSUPPLYFORMID, T2.FSUPPLYINTERID, T2.FLINKTYPE, T2.FBASEQTY
FROM T_PLN_RESERVELINK T1 INNER JOIN T_PLN_RESERVELINKENTRY T2 ON T1.FID = T2.FID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 2)) SP ON SP.FID = T1.FDEMANDENTRYID
WHERE T1.FDEMANDFORMID = 'PRD_PPBOM'";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@IDS", KDDbType.udt_varchartable, ids.ToArray()));
        }

        public Dictionary<long, UnitConvert> GetPPUnitConvertRateList(Context ctx, List<DynamicObject> datas, bool isBase)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetPPUnitConvertRateList");
        }

        public decimal CalMustQty(Context ctx, DynamicObject ppbomEntry, decimal qty)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoReserveService.CalMustQty", "material-list quantity calculation");
        }

        public DynamicObjectCollection GetNeedDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetNeedDatasBySupplyData");
        }

        public List<DynamicObject> GetReserveLinkDatasBySupplyData(Context ctx, List<DynamicObject> supplyDatas, List<DynamicObject> ppbomDatas)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetReserveLinkDatasBySupplyData");
        }

        public void UpdatePPBomReserveType(Context ctx, List<long> ppbomEntryIds)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.UpdatePPBomReserveType");
        }

        public IOperationResult GetMoDatas(Context ctx, PrdReserveOption prdOption)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetMoDatas");
        }

        public IOperationResult GetPPBomDatas(Context ctx, PrdReserveOption prdOption)
        {
            throw PRDAppCoreErrors.NotWritten("IMoReserveService.GetPPBomDatas");
        }
    }
}
