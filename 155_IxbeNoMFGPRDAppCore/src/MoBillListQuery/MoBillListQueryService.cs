// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps IMoBillListQueryService to (056 MFGServiceFactory.cs).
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

namespace IxbeNo.MFG.PRD.App.Core.MoBillListQuery
{
    public class MoBillListQueryService : IMoBillListQueryService
    {
        public IOperationResult GetMoBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds)
        {
            // 080's MoBillListQuery adds the answer's rows into its FEntity; which orders of the BOMs it lists and how they map
            // onto that form's rows stands in no file.
            throw PRDAppCoreErrors.NotInTree("IMoBillListQueryService.GetMoBillListData", "the mapping of orders onto the order-list query form's rows");
        }

        public void SynsUpDatePPBom(Context ctx, string operation, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoBillListQueryService.SynsUpDatePPBom", "BOM expansion to material list");
        }

        public void BgSynsUpDatePPBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result)
        {
            // The BOM expansion to material list engine stands in no file of the tree.
            throw PRDAppCoreErrors.EngineNotInTree("IMoBillListQueryService.BgSynsUpDatePPBom", "BOM expansion to material list");
        }
    }
}
