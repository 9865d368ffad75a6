/*
 * Reserve-service plugin with hooks that run before reserve links are deleted or saved. Each hook
 * first defers to the base class and then returns when its link collection is empty. Two helpers
 * collect the inner ids of STK_Inventory records referenced by reserve data, from both the demand
 * side and the supply side. The save-side helper reads supply rows from each record's in-memory
 * "Entity" collection. The delete-side helper queries supply ids from t_pln_reservelinkEntry,
 * because deleted links carry only ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Util;
namespace IxbeNo.MFG.PLN.App.Core.ReservePlugIn
{
    /// <summary>
    /// 计划跟踪号汇总关系插件
    /// </summary>
    public class GenInvQueryUpQtyData : AbstractReserveServicePlugIn
    {
        /// <summary>
        /// 取消关系前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteLinks(ReserveLinkDeleteEvenArgs e)
        {
            // The base handler runs first. A null or empty DeleteLinks ends the hook.
            base.BeforeDeleteLinks(e);
            if (ListUtils.IsEmpty(e.DeleteLinks)){
                return;
            }
        }

        /// <summary>
        /// 保存前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSaveLinks(ReserveLinkSaveEvenArgs e)
        {
            base.BeforeSaveLinks(e);
            // A null or empty NeedSaveLinks ends the hook here.
            if (ListUtils.IsEmpty(e.NeedSaveLinks))
            {
                return;
            }
        }

        /// <summary>
        /// 获取库存单内码集合
        /// </summary>
        /// <param name="reserverDatas"></param>
        /// <returns></returns>
        private List<string> GetInvInterIds(IEnumerable<DynamicObject> reserverDatas)
        {
            // Empty or null input gives null, not an empty list, so callers must check for null.
            if (ListUtils.IsEmpty(reserverDatas))
            {
                return null;
            }
            List<string> invInterIds = new List<string>();
            //需求为库存单据的数据添加
            invInterIds.AddRange(reserverDatas.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("DemandFormID_Id", ""), "STK_Inventory")).Select(p=>p.GetDynamicObjectItemValue<string>("DemandInterID","")));
            //供给为库存单据的数据添加
            foreach (DynamicObject dynamicObject in reserverDatas)
            {
                // Supply ids come from each record's child "Entity" rows. A record without that
                // collection adds nothing. Ids are not de-duplicated, so one inventory record
                // linked twice appears twice.
                var entity = dynamicObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity");
                if (entity != null)
                {
                    invInterIds.AddRange(entity.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("SupplyFormID_Id", ""), "STK_Inventory")).Select(p => p.GetDynamicObjectItemValue<string>("SupplyInterID", "")));
                }
            }

            return invInterIds;
        }
        /// <summary>
        /// e.DeleteLinks里面只有id 数据 所以不能用。需要通过sql获取
        /// </summary>
        /// <param name="reserverDatas"></param>
        /// <returns></returns>
        private List<string> GetInvInterIds4Delete(IEnumerable<DynamicObject> reserverDatas)
        {
            if (ListUtils.IsEmpty(reserverDatas))
            {
                return null;
            }
            // Demand-side ids come from record headers whose DemandFormID_Id matches
            // STK_Inventory, ignoring case.
            List<string> invInterIds = new List<string>();
            //需求为库存单据的数据添加
            invInterIds.AddRange(reserverDatas.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("DemandFormID_Id", ""), "STK_Inventory")).Select(p => p.GetDynamicObjectItemValue<string>("DemandInterID", "")));
            //供给为库存单据的数据添加
            string sql = @"select re.fSupplyInterId from t_pln_reservelinkEntry re
                           INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on re.FID=t.FID 
                            where re.FSupplyFormId = 'STK_Inventory'  ";
            var pars = new List<SqlParam>();
 
            // Each record's "Id" becomes a long and duplicates are dropped. For example, Ids 5, 5,
            // 7 become {5, 7}. They are passed as one table-typed parameter that the SQL joins on
            // FID.
            long[] FIDS = reserverDatas.Select(o => Convert.ToInt64(o["Id"])).Distinct().ToArray();
            pars.Add(new SqlParam("@FID", KDDbType.udt_inttable, FIDS));
            // The using block disposes the reader once all rows are read.
            using (IDataReader dr = AppServiceContext.DbUtils.ExecuteReader(Context, sql, pars))
            {
                while (dr.Read())
                {
                    // A NULL fSupplyInterId becomes an empty string through DBNull.ToString().
                    invInterIds.Add(dr[0].ToString());
                }
            };
            return invInterIds;
        }
    }
}
