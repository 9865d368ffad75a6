// IxbeNo.MFG.PRD.App.Core: the PRD application service that MFGServiceFactory maps ISetOfFeedMtrService to (056 MFGServiceFactory.cs).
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
    public class SetOfFeedMtrService : ISetOfFeedMtrService
    {
        public DynamicObjectCollection GetPpBomInfo(Context ctx, List<long> moEntryIds, bool backFlushSupport)
        {
            // The material lists of the order rows that have rows to feed: picked rows (issue types 1 and 3, Enu_IssueType), and
            // backflushed ones (2 and 4) when backflush is supported; 080's SetOfFeedMtr reads FID, FBILLNO and FSUPPLYORG.
            return PPBomRowsByIssueType(ctx, moEntryIds, backFlushSupport ? new[] { "1", "2", "3", "4" } : new[] { "1", "3" }, true);
        }

        public IOperationResult GetMoOrderInfo(Context ctx, List<long> moEntryIdLst)
        {
            // 080's SetOfFeedMtr adds the answer's rows straight into its FEntity; how order rows map onto that form's rows stands in no file.
            throw PRDAppCoreErrors.NotInTree("ISetOfFeedMtrService.GetMoOrderInfo", "the mapping of order rows onto the set-feed form's rows");
        }

        /// <summary>
        /// Material-list rows of the order rows (T_PRD_PPBOM by FMOENTRYID), of the given issue types when any, one row per
        /// material list when distinct. FISSUETYPE and FSUPPLYORG are named after the keys the callers read (a guess).
        /// </summary>
        internal static DynamicObjectCollection PPBomRowsByIssueType(Context ctx, List<long> moEntryIds, string[] issueTypes, bool distinct)
        {
            if (moEntryIds == null || moEntryIds.Count == 0)
            {
                return new DynamicObjectCollection(null);
            }
            string sql = string.Format(@"SELECT {0} FROM T_PRD_PPBOM PP INNER JOIN T_PRD_PPBOMENTRY E ON E.FID = PP.FID
INNER JOIN TABLE(fn_StrSplit(@IDS, ',', 1)) SP ON SP.FID = PP.FMOENTRYID{1} ORDER BY PP.FID{2}",
                distinct ? "DISTINCT PP.FID, PP.FBILLNO, E.FSUPPLYORG"
                    : "PP.FID, PP.FBILLNO, PP.FMOENTRYID, E.FENTRYID, E.FSEQ, E.FMATERIALID, E.FISSUETYPE, E.FMATERIALTYPE, E.FREPLACEGROUP, E.FSUPPLYORG",
                issueTypes == null ? "" : @"
INNER JOIN TABLE(fn_StrSplit(@TYPES, ',', 2)) ST ON ST.FID = E.FISSUETYPE", distinct ? "" : ", E.FSEQ");
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@IDS", KDDbType.udt_inttable, moEntryIds.Distinct().ToArray()) };
            if (issueTypes != null)
            {
                paras.Add(new SqlParam("@TYPES", KDDbType.udt_varchartable, issueTypes));
            }
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray());
        }
    }
}
