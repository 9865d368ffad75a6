// 119 members 080 calls in a form no contract method has, written over the ones
// that stand (ICommonService's two fraction reducers, which 022's CommonService already implements publicly; the
// platform's Load; IBOGaldeRo) or as a parameterised query (permission item names).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PRD;

namespace IxbeNo.MFG.ServiceHelper
{
    public static partial class MFGServiceHelper
    {
        /// <summary>080 BackFlushWork.cs:339: the permission items (FITEMID, FNAME in the user's language).</summary>
        public static List<DynamicObject> GetPerMissionItem(Context ctx, List<string> permissionItemIds)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            if (permissionItemIds == null || permissionItemIds.Count == 0)
            {
                return result;
            }
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@LCID", KDDbType.Int32, ctx.UserLocale.LCID) };
            List<string> names = new List<string>();
            for (int i = 0; i < permissionItemIds.Count; i++)
            {
                names.Add("@ITEM" + i);
                paras.Add(new SqlParam("@ITEM" + i, KDDbType.String, permissionItemIds[i]));
            }
            string sql = "SELECT A.FITEMID, L.FNAME FROM T_SEC_PERMISSIONITEM A LEFT JOIN T_SEC_PERMISSIONITEM_L L ON A.FITEMID = L.FITEMID AND L.FLOCALEID = @LCID WHERE A.FITEMID IN (" + string.Join(",", names) + ")";
            result.AddRange(DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray()));
            return result;
        }

        /// <summary>080 MatchAnalyseBillEdit.cs:981/1104 pass no direction: the organisation's own relation (isPositive).</summary>
        public static List<DynamicObject> GetStockInfosByBizOrgRel(Context ctx, long orgId, long brTypePk)
        {
            return GetStockInfosByBizOrgRel(ctx, orgId, brTypePk, true);
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.PRD
{
    public static partial class PRDCommonServiceHelper
    {
        /// <summary>080 SubStituteSetterForPRD.cs:1024: numerator/denominator reduced (ICommonService).</summary>
        public static void GetPureDecimalGcb(Context ctx, decimal dec1, decimal dec2, ref decimal num1, ref decimal num2)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                service.GetPureDecimalGcb(dec1, dec2, out num1, out num2);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class BackFlushServiceHelper
    {
        /// <summary>080 BackFlushWork.cs:1305: back-flush under a task id whose progress GetProgressRate reads; the id goes in the option.</summary>
        public static IOperationResult BackFlushMtrl(Context ctx, BackFlushParam param, string taskId)
        {
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("TaskId", taskId);
            return BackFlushMtrl(ctx, param, option);
        }
    }
}

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    public static partial class BOGaldeRoHelper
    {
        /// <summary>080 MOBillEdit.cs:87: highest BOM versions of (master, org, aux. property) keys.</summary>
        public static IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, List<Tuple<long, long, long>> masterOrgIds, DynamicObjectType type)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetHightVersionBom(ctx, masterOrgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>080 PPBOMEdit.cs:1340, PPBOMChangeEdit.cs:1013: the whole highest-version BOM (ENG_BOM) of the material in the organisation, or null.</summary>
        public static DynamicObject GetHightVersionBom(Context ctx, long materialMasterId, long orgId, long auxPropId)
        {
            long bomId = GetHightVersionBomKey(ctx, materialMasterId, orgId, auxPropId);
            if (bomId <= 0)
            {
                return null;
            }
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "ENG_BOM", true);
            return BusinessDataServiceHelper.Load(ctx, new object[] { bomId }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
        }
    }
}
