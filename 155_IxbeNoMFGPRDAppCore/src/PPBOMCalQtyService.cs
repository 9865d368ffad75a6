// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IPPBOMCalQtyService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core
{
    public class PPBOMCalQtyService : IPPBOMCalQtyService
    {
        public decimal CalPickedQty(Context ctx, DynamicObject dataObject, int row)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalPickedQty", "material-list quantity calculation");
        }

        public DynamicObject LoadMoData(Context ctx, long moEntryId)
        {
            // One order row as 080's PPBOMEdit reads it (the order's bill type FBILLTYPE and the row's product type), keyed by the row.
            string sql = @"SELECT E.FENTRYID, E.FID, M.FBILLNO, M.FBILLTYPE, M.FPRDORGID, E.FPRODUCTTYPE AS PRODUCTTYPE, E.FMATERIALID, E.FQTY, E.FBASEUNITQTY, A.FSTATUS
            FROM T_PRD_MOENTRY E INNER JOIN T_PRD_MO M ON M.FID = E.FID INNER JOIN T_PRD_MOENTRY_A A ON A.FENTRYID = E.FENTRYID WHERE E.FENTRYID = @FENTRYID";
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, new SqlParam("@FENTRYID", KDDbType.Int64, moEntryId)).FirstOrDefault();
        }

        public decimal CalConsumeQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalConsumeQty", "material-list quantity calculation");
        }

        public decimal CalMustQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The rule of 022 CreatePlBomUtil.SetPlBomDefaultRow for a planned-order row, on a material-list row:
            // the must quantity is the standard quantity, the need quantity when scrap is taken, and 0 for
            // component type "2". The callers (057 PCPlatForm) write StdQty and NeedQty to the row first.
            DynamicObjectCollection entryRows = ppBom.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
            DynamicObject row = entryRows[rowIndex];
            if (Convert.ToString(row["MaterialType"]) == "2")
            {
                return 0m;
            }
            return row.GetDynamicValue<bool>("IsGetScrapd", false) ? row.GetDynamicValue<decimal>("NeedQty", 0m) : row.GetDynamicValue<decimal>("StdQty", 0m);
        }

        public decimal CalNeedQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalNeedQty", "material-list quantity calculation");
        }

        public decimal CalNoPickedQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalNoPickedQty", "material-list quantity calculation");
        }

        public decimal CalStdQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalStdQty", "material-list quantity calculation");
        }

        public decimal CalWipQty(Context ctx, DynamicObject ppBom, int rowIndex)
        {
            // The material-list quantity calculation engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IPPBOMCalQtyService.CalWipQty", "material-list quantity calculation");
        }
    }
}
