/*
 * Runs weight-quantity conversion and cost distribution for other-inbound stock entries through
 * OtherStockCalListServiceHelper. A single JSONObject carries the options through every call and
 * is changed along the way: IsGetWeight, lstConvertAfter and orgList are added to it. The saving
 * path fetches entry rows, converts them with OtherStockCalCommon (stock lot-adjust rows first,
 * then the rest), stores the result in the json and asks the helper to save. CheckOrDistribute is
 * only that saving path with a true/false result, and Caculate fills in orgList when the caller
 * did not supply it.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 其他入库成本分摊插件
    /// </summary>
    public class OtherStockCal
    {
        /// <summary>
        /// Holds the converted rows from the most recent SaveWeightQty call that ran the
        /// conversion.
        /// </summary>
        private List<JSONObject> lstConvertAfter;


        /// <summary>
        /// 获取其他入库单成本分摊用户体单据体数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetOtherStockAcctData(Context ctx, JSONObject json)
        {
            return OtherStockCalListServiceHelper.GetOtherStockAcctListEntry(ctx, json);

        }
        /// <summary>
        /// 保存换算后的数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        public bool SaveWeightQty(Context ctx, JSONObject json)
        {
            // The flag is added to the same json that is then passed to both the fetch and the
            // save.
            json.Add("IsGetWeight", true);
            DynamicObjectCollection coll = GetOtherStockAcctData(ctx, json);
            return SaveWeightQty(ctx, coll, json);
        }
        /// <summary>
        /// 保存换算后的数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="coll"></param>
        /// <param name="json"></param>
        public bool SaveWeightQty(Context ctx, DynamicObjectCollection coll, JSONObject json)
        {
            bool result = false;
            bool isOperation = true;
            // With no saveWeightQty key the conversion runs by default.
            if (json.ContainsKey("saveWeightQty"))
            {
                isOperation = json.GetBool("saveWeightQty");
            }
            if (isOperation)
            {
                OtherStockCalCommon common = new OtherStockCalCommon();
                lstConvertAfter = GetCalWeightData(ctx, coll, json);

                // The converted rows travel to the save inside the json and are not passed as a
                // separate argument.
                json.Add("lstConvertAfter", lstConvertAfter);
                OtherStockCalListServiceHelper.SaveWeightQty(ctx, json, false);
                // The save is called whatever the outcome, and the result is true only if at least
                // one converted row was produced.
                if (lstConvertAfter == null || lstConvertAfter.Count == 0)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                // When saveWeightQty is false, the save is called without converted rows and the
                // result is always true.
                OtherStockCalListServiceHelper.SaveWeightQty(ctx, json, false);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 获取系数换算后的数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="coll"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        List<JSONObject> GetCalWeightData(Context context, DynamicObjectCollection coll, JSONObject json)
        {

            //先计算调价库存单。

            var lotAjustData = coll.ToList().Where(p => p["FBillFormID"].ToString() == "STK_LOTADJUST").ToList();

            // Lot-adjust rows are converted with the flag true and the other rows with false; for
            // example, two lot-adjust rows and three others give a list with the lot-adjust
            // results first.
            OtherStockCalCommon common = new OtherStockCalCommon();
            List<JSONObject> lotAjustResult = common.GetResult(lotAjustData,true);

            // A null result becomes an empty list, so AddRange below can run and the method never
            // returns null.
            if (lotAjustResult == null)
            {
                lotAjustResult = new List<JSONObject>();
            }

            var otherND_Data = coll.ToList().Where(p => p["FBillFormID"].ToString() != "STK_LOTADJUST").ToList();
            List<JSONObject> list = common.GetResult(otherND_Data,false);
            if (list != null && list.Count > 0)

            {
                lotAjustResult.AddRange(list);
            }
            return lotAjustResult;
        }

        /// <summary>
        /// 校验&amp;分摊
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public bool CheckOrDistribute(Context ctx, JSONObject json)
        {
            bool result = SaveWeightQty(ctx, json);
            return result;
        }
        /// <summary>
        /// 成本分摊
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public bool Caculate(Context ctx, JSONObject json)
        {
            // A null json returns false without calling any service.
            if (json == null)
            {
                return false;
            }
            // orgList is worked out from acctSystemID and finOrgID only when the caller has not
            // provided one.
            if (!json.ContainsKey("orgList"))
            {
                long acctId = 0;  //会计核算体系内码
                long orgId = 0;//核算组织内码
                acctId = json.GetLong("acctSystemID");
                orgId = json.GetLong("finOrgID");
                string strOrgList = CommonBusinessUtils.GetOrgListByAccountOrgID(ctx, acctId, orgId); //控制组织列表
                json.Add("orgList", strOrgList);
            }

            // After the service call the result is always true; a failure inside Caculate only
            // shows up if the call throws.
            OtherStockCalListServiceHelper.Caculate(ctx, json);
            bool result = true;
            return result;
        }

        /// <summary>
        /// 获取其他入库单分摊费用包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetExpenseItemData(Context ctx, JSONObject json)
        {
            return OtherStockCalListServiceHelper.GetExpenseItemData(ctx, json);

        }
    }
}
