/*
 * Builds lot-number objects for one material under a code rule, on top of
 * AbstractRuleObjectBuilder. FixBrokenLots can reuse earlier numbers of that material that are
 * marked '2' and are not held by a lot record in another status, and it lowers the per-model
 * counts left in NeedsTable by one for each number reused. After the base build, BuildNewObjects
 * records every generated number in T_BD_LOTCODEVALUE. GetNewDynamicObject fills the material,
 * organization, user and status fields on each object, and CallByStockBill chooses the status
 * values.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Data;
using ServiceFactory = IxbeNo.SCM.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core.RuleCode
{
    class MaterialRuleLotBuilder : AbstractRuleObjectBuilder
    {
        /// <summary>
        /// 是否由”库存组织”调用
        /// </summary>
        public Boolean CallByStockBill { get; set; }

        protected override void BuildNewObjects(Boolean onlyNumber, List<String> flowNumbers, DataTable dtb)
        {
            base.BuildNewObjects(onlyNumber, flowNumbers, dtb);

            // The row count of the result table decides whether anything is recorded, and it also
            // feeds the cardinality hint of the insert.
            int dCount = DBUtils.ExecuteScalar<int>(Context, string.Format("SELECT COUNT(1) FROM {0}", this.CodeResultTmpTableName), 0);
            if (dCount > 0)
            {
                // Each material, number and code model is inserted once with status '1'. DISTINCT
                // keeps duplicates from the result table out, and NOT EXISTS skips numbers that
                // are already recorded.
                string sql = string.Format(@"INSERT INTO T_BD_LOTCODEVALUE (FMATERIALID,FNUMBER,FCODEMODEL,FBIZSTATUS) 
        SELECT /*+ cardinality(t1 {0})*/ DISTINCT t1.FMATERIALID, t1.FNUMBER, t1.FCODEMODEL, '1' FROM {1} t1 WHERE NOT EXISTS (SELECT 1 FROM T_BD_LOTCODEVALUE
        t2 WHERE t1.FMATERIALID = t2.FMATERIALID AND t1.FNUMBER = t2.FNUMBER AND t1.FCODEMODEL = t2.FCODEMODEL)", dCount, CodeResultTmpTableName);
                DBUtils.Execute(Context, sql);
            }
        }

        protected override void FixBrokenLots()
        {
            //配制中不启用”残缺批号”
            ICommonService commonService = ServiceFactory.GetCommonService(Context);
            object objValue = commonService.GetSystemProfile(Context, 0, 
                "STK_StockParameter",
                "NoUseBrokenLot", "");
            // A true value disables reuse. An empty setting counts as false.
            Boolean fixBroken = !string.IsNullOrWhiteSpace(Convert.ToString(objValue)) && Convert.ToBoolean(objValue);

            // When reuse is switched off, nothing is taken over and NeedsTable keeps its counts.
            if (fixBroken)
            {
                return;
            }

            int udCount = 0;

            List<DynamicObject> objects = new List<DynamicObject>();

            SqlParam spFilter = new SqlParam("@MaterialId", KDDbType.Int64, this.MaterialMasterId);
            SqlParam spBiz2 = new SqlParam("@Biz2", KDDbType.String, "2");

            DynamicObjectType dyType = ObjectBusinessInfo.GetDynamicObjectType();

            List<SqlParam> spFilters;
            // For each code model, this picks the lowest-numbered values of this material marked
            // '2' that no lot master row in a status other than '2' still uses. TOP is filled with
            // the count still needed, so a count of 0 picks nothing.
            String sqlPickBroken = @"SELECT TOP {0} T1.* FROM T_BD_LOTCODEVALUE T1 WHERE T1.FMATERIALID = @MaterialId AND T1.FCODEMODEL = @LotModel AND T1.FBIZSTATUS = @Biz2 
AND NOT EXISTS(SELECT 1 FROM T_BD_LOTMASTER T2 WHERE T1.FMATERIALID = T2.FMATERIALID AND T1.FNUMBER = T2.FNUMBER AND T2.FLOTSTATUS <> @Biz2)
ORDER BY T1.FNUMBER ";

            // The keys are copied to an array first because the loop writes new counts back into
            // NeedsTable.
            String[] lotModels = NeedsTable.Keys.ToArray(); //需要生成的流水笔数
            List<String> brokenIds = new List<String>();
            // One system time serves as both the creation date and the modification date of every
            // reused object.
            DateTime systemTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(Context);
            foreach (String lotModel in lotModels)
            {
                udCount = NeedsTable[lotModel];
                spFilters = new List<SqlParam>();
                spFilters.Add(spFilter);
                spFilters.Add(new SqlParam("@LotModel", KDDbType.String, lotModel));
                spFilters.Add(spBiz2);

                using (IDataReader reader = DBUtils.ExecuteReader(
                    Context,
                    string.Format(sqlPickBroken, udCount), spFilters))
                {
                    while (reader.Read())
                    {
                        brokenIds.Add(reader["FID"].ToString());
                        // Each reused number becomes a new object and lowers that model's
                        // remaining count by one.
                        objects.Add(GetNewDynamicObject(
                            dyType,
                            reader["FNUMBER"].ToString(),
                            lotModel,
                            systemTime,
                            systemTime));
                        //减少要产生新号的数量
                        NeedsTable[lotModel] -= 1;
                    }

                    reader.Close();
                }
            }

            if (brokenIds.Count > 0)
            {
                //收集并转换成数组
                String sqlUpdate = string.Format(@"UPDATE T_BD_LOTCODEVALUE SET FBIZSTATUS = @Biz1
WHERE FID IN (SELECT /*+ cardinality(TID {0})*/ FID FROM table(fn_StrSplit(@FId, ',',2)) TID)", brokenIds.Distinct().Count());

                // The ids go in as one table parameter that fn_StrSplit splits. Every picked value
                // is set to status '1', so the select above no longer picks it. Duplicate ids are
                // removed first, and their count feeds the cardinality hint.
                spFilters = new List<SqlParam>();
                spFilters.Add(new SqlParam("@Biz1", KDDbType.String, "1"));
                spFilters.Add(new SqlParam("@FId", KDDbType.udt_varchartable, brokenIds.Distinct().ToArray()));

                //正式生成序列号
                DBUtils.Execute(Context, sqlUpdate, spFilters);
                // The reused objects join _objects only after the status update has run.
                _objects.AddRange(objects);
            }
        }


        protected override DynamicObject GetNewDynamicObject(DynamicObjectType dyType, string number, string codeModel, DateTime createDate, DateTime modifyDate)
        {
            DynamicObject newObject = base.GetNewDynamicObject(dyType, number, codeModel, createDate, modifyDate);
            newObject["Number"] = number;
            // The name is the number itself, stored under the current user's locale.
            newObject["Name"] = new LocaleValue(number, Context.UserLocale.LCID);
            newObject["UseOrgId_Id"] = this.UseOrgId;
            newObject["MaterialID_Id"] = this.MaterialMasterId;
            newObject["CreateOrgId_Id"] = this.UseOrgId;
            newObject["CreatorId_Id"] = Context.UserId;
            // A call from a stock bill gives LotStatus "1" and BizType "1"; any other call gives
            // "0" and "2".
            newObject["LotStatus"] = this.CallByStockBill ? "1" : "0";
            newObject["BizType"] = this.CallByStockBill ? "1" : "2";
            newObject["DocumentStatus"] = "C";
            newObject["CodeModel"] = codeModel;
            // Both the id and the master id are set to 0, whatever the base method put in them.
            newObject["Id"] = 0;
            newObject[FormConst.MASTER_ID] = 0;
            newObject["CreateDate"] = createDate;
            newObject["ForbidStatus"] = "A";
            newObject["ModifierId_Id"] = Context.UserId;
            newObject["ModifyDate"] = modifyDate;

            return newObject;
        }
    }
}
