// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps ISetOfPickMtrService to (056 MFGServiceFactory.cs).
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
    public class SetOfPickMtrService : ISetOfPickMtrService
    {
        public IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst)
        {
            // 080's WholeSetPickMtrl adds the answer's rows into its own entity; how order rows map onto that form's rows stands in no file.
            throw PRDAppCoreErrors.NotInTree("ISetOfPickMtrService.GetMoOrderInfo", "the mapping of order rows onto the set-pick form's rows");
        }

        public Dictionary<long, decimal> GetDefaultReinforceQty(Context ctx, List<long> moEntryIdLst)
        {
            throw PRDAppCoreErrors.NotInTree("ISetOfPickMtrService.GetDefaultReinforceQty", "the rule for the default top-up sets of a whole-set pick");
        }

        public List<DynamicObject> GetPpBomInfo(Context ctx, List<long> moEntryIdLst)
        {
            // The material-list rows of the order rows (080's WholeSetPickMtrl reads FBILLNO, FSEQ, FISSUETYPE, FMATERIALTYPE,
            // FREPLACEGROUP, FSUPPLYORG and filters them itself).
            return SetOfFeedMtrService.PPBomRowsByIssueType(ctx, moEntryIdLst, null, false).ToList();
        }
    }
}
