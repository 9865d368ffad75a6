/*
 * A service that answers inventory queries and builds documents for the adjustment forms, almost
 * entirely by delegating to action objects. Each method creates its own action instance, so no
 * state is kept between calls. Data travels in the MTOINVOption argument, which the bill builders
 * also change in place. The two inventory queries share a shape: load inventory rows, refine them
 * with a second query, then convert business quantities. They differ in what happens to the rows
 * in between.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    public class MTOINVAdjustService : IMTOINVAdjustService
    {
        /// <summary>
        /// 获取满足条件的库存信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Kingdee.BOS.Core.DynamicForm.IOperationResult GetFeelMtoInvInfos(Context ctx, MTOINVOption option)
        {
            // The result starts empty, and FuncResult is set only when rows remain after the
            // refining step. Callers must therefore handle a result with no FuncResult.
            Kingdee.BOS.Core.DynamicForm.IOperationResult oResult = new OperationResult();
            GetFeelMtoInvAction action = new GetFeelMtoInvAction();
            IEnumerable<DynamicObject> invInfos = action.GetInvInfos(ctx, option);
            // The refined rows replace invInfos, so the emptiness check below tests the
            // availability-filtered set, not the raw one.
            invInfos = action.GetInvAvbInfos(ctx, option, invInfos);
            if (!ListUtils.IsEmpty(invInfos))
            {
                //生成rsc的数据行集
                EntryEntity entryEntity = option.MtoInvFormMetaData.BusinessInfo.GetEntryEntity("FEntity");
                // The collection's row type comes from the FEntity entry of
                // option.MtoInvFormMetaData, so that metadata must be set on the option before
                // this call.
                DynamicObjectCollection entrys = new DynamicObjectCollection(entryEntity.DynamicObjectType);
                OperateOption createDynamicOption = OperateOption.Create();
                // FromDataSource gets the form metadata through the "FormMetadata" variable of
                // this operate option.
                createDynamicOption.SetVariableValue("FormMetadata", option.MtoInvFormMetaData);
                entrys.FromDataSource(invInfos, true, null, null, createDynamicOption);
                // Referenced objects are loaded into the new rows before ConvertBusinessQtys reads
                // them.
                AppServiceContext.DBService.LoadReferenceObject(ctx, entrys.ToArray(), entryEntity.DynamicObjectType, false);
				
                IEnumerable<DynamicObject> result = action.ConvertBusinessQtys(ctx, entrys);
                oResult.FuncResult = result;
            }
            return oResult;
        }
        /// <summary>
        /// 获取满足条件的库存信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Kingdee.BOS.Core.DynamicForm.IOperationResult GetRLFeelMtoInvInfos(Context ctx, MTOINVOption option)
        {
            // Unlike GetFeelMtoInvInfos, this refines the rows with demand release data instead of
            // availability. It converts the query rows directly, without building FEntity entries
            // first, and then appends serial numbers.
            Kingdee.BOS.Core.DynamicForm.IOperationResult oResult = new OperationResult();
            GetFeelMtoInvAction action = new GetFeelMtoInvAction();
            //获取满足零库存的库存信息
            IEnumerable<DynamicObject> invInfos = action.GetInvInfos(ctx, option);
            //获取满足零库存的库存信息对应的需求释放信息
            invInfos = action.GetInvRLDemInfos(ctx, option, invInfos);
            if (!ListUtils.IsEmpty(invInfos))
            {
                IEnumerable<DynamicObject> result = action.ConvertBusinessQtys(ctx, invInfos);
                // Serial numbers are added after quantity conversion. This is the same step the
                // public AppendSerialNos exposes on its own.
                result = action.AppendSerialNos(ctx, result, option);
                oResult.FuncResult = result;
            }
            return oResult;
        }

        /// <summary>
        /// 补充显示批次号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="infos"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> AppendSerialNos(Context ctx, IEnumerable<DynamicObject> infos, MTOINVOption option)
        {
            // A thin wrapper so callers can run only the serial-number step on rows they already
            // hold.
            GetFeelMtoInvAction action = new GetFeelMtoInvAction();
            infos = action.AppendSerialNos(ctx, infos, option);
            return infos;
        }

        /// <summary>
        /// Returns inventory quantity rows grouped by FINVID. An empty or null id list, or a query
        /// that returns nothing, yields an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string, IGrouping<string, DynamicObject>> GetInvQtyInfos(Context ctx, List<string> invIds)
        {
            Dictionary<string, IGrouping<string, DynamicObject>> infoDict = new Dictionary<string, IGrouping<string, DynamicObject>>();
            if (ListUtils.IsEmpty(invIds))
            {
                return infoDict;
            }
            GetFeelMtoInvAction action = new GetFeelMtoInvAction();
            IEnumerable<DynamicObject> invQtyInfos = action.GetInvQtyInfos(ctx, invIds);
            if (ListUtils.IsEmpty(invQtyInfos))
            {
                return infoDict;
            }
            // GroupBy merges rows that share an id, so every key appears once. For example, rows
            // with FINVID A, A and B give two entries, and A holds two rows.
            infoDict = invQtyInfos.GroupBy(g => g.GetDynamicValue<string>("FINVID")).ToDictionary(d => d.Key);
            return infoDict;
        }

        /// <summary>
        /// The action writes its output through option. The returned OperationResult is a new
        /// object the action never touches, so it carries no data.
        /// </summary>
        public IOperationResult BuildXTZHEntrys(Context ctx, MTOINVOption option)
        {
            var oResult = new OperationResult();
            if (ListUtils.IsEmpty(option.MtoInvDatas))
            {
                return oResult;
            }
            BuildXTZHEntryAction action = new BuildXTZHEntryAction();
            action.BuildEntrys(ctx, option);
            return oResult;
        }
        /// <summary>
        /// Same pattern as BuildXTZHEntrys, using the other entry builder; the returned result is
        /// likewise always empty.
        /// </summary>
        public IOperationResult BuildZZDBEntrys(Context ctx, MTOINVOption option)
        {
            var oResult = new OperationResult();
            if (ListUtils.IsEmpty(option.MtoInvDatas))
            {
                return oResult;
            }
            BuildZZDBEntryAction action = new BuildZZDBEntryAction();
            action.BuildEntrys(ctx, option);
            return oResult;
        }

        /// <summary>
        /// TargetFormId is overwritten to "STK_StatusConvert" before delegating, and the option
        /// keeps that value afterwards. Unlike the entry builders, this returns the action's own
        /// result.
        /// </summary>
        public IOperationResult BuildXTZHBills(Context ctx, MTOINVOption option)
        {
            IOperationResult oResult = new OperationResult();

            if (ListUtils.IsEmpty(option.MtoInvDatas))
            {
                return oResult;
            }
            option.TargetFormId = "STK_StatusConvert";
            BuildXTZHBillAction action = new BuildXTZHBillAction();
            oResult = action.BuildBills(ctx, option);
            return oResult;
        }
        /// <summary>
        /// Same as BuildXTZHBills, but the option's target becomes "STK_TransferDirect".
        /// </summary>
        public IOperationResult BuildZZDBBills(Context ctx, MTOINVOption option)
        {
            IOperationResult oResult = new OperationResult();

            if (ListUtils.IsEmpty(option.MtoInvDatas))
            {
                return oResult;
            }
            option.TargetFormId = "STK_TransferDirect"; 
            BuildZZDBBillAction action = new BuildZZDBBillAction();
            oResult = action.BuildBills(ctx, option);

            return oResult;
        }

        /// <summary>
        /// Reads three option flags plus the option's number and id for one compute id by joining
        /// the two option tables on FID. FirstOrDefault returns null when no option row exists.
        /// </summary>
        public DynamicObject GetPlanScheduleMtoParam(Context ctx, string computeId)
        {
            var sqlText = @" 
SELECT T1.FMTOINVEMPTYMAPANY, T1.FAUTOAUDITMTOINVCON, T1.FMTOINVCONBUILDZZDB, T0.FNUMBER, T0.FID 
FROM T_PLN_MRPOPTION T0
INNER JOIN T_PLN_MRPOTHEROPTION T1 ON T1.FID=T0.FID 
WHERE T0.FCOMPUTEID=@ComputeId 
";
            SqlParam sqlParam = new SqlParam("@ComputeId", KDDbType.AnsiString, computeId);
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlText, sqlParam).FirstOrDefault();
        }

        /// <summary>
        /// Delegates directly; empty or null id handling is left to the action.
        /// </summary>
        public List<DynamicObject> GetInvSnByInvIds(Context ctx, List<string> invIds)
        {
            GetFeelMtoInvAction action = new GetFeelMtoInvAction();
            return action.GetInvSnByInvIds(ctx, invIds);
        }
    }
}
