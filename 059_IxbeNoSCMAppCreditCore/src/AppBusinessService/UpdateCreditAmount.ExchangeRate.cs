/*
 * Adds two helpers to the partial UpdateCreditAmount service. GetCreditExchangeRate caches credit
 * exchange rates in the instance dictionary dctExchangeRate, keyed by organization and currency
 * pair. Repeated lookups within one service instance therefore call ICreditService only once per
 * key. CheckSameArchiveOfId scans credit archive rows and throws a business exception naming each
 * credit object that has more than one archive with the same scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;


namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 1、单据更新信用授信、非信用授信金额
    /// </summary>
    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// 获取本位币信用授信金额汇率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="tocurrId"></param>
        /// <param name="fromcurrId"></param>
        /// <returns></returns>
        private decimal GetCreditExchangeRate(Context ctx, long orgId, long tocurrId, long fromcurrId)
        {
            decimal rate = 1m;
            // The key orders its parts as org, source currency, target currency, for example org
            // 1, from 7, to 1 gives "1|7|1". The service call below takes the target before the
            // source, so the key and the call must not be mixed up.
            string creditExgKey = string.Format("{0}|{1}|{2}", orgId.ToString(), fromcurrId.ToString(), tocurrId.ToString());
            // The cache is created on first use, so the method works even before anything else has
            // filled it.
            if (ObjectUtils.IsNullOrEmpty(this.dctExchangeRate))
            {
                this.dctExchangeRate = new Dictionary<string, decimal>();
            }
            if (this.dctExchangeRate.ContainsKey(creditExgKey))
            {
                rate = this.dctExchangeRate[creditExgKey];
            }
            else
            {
                var service = ServiceHelper.GetService<ICreditService>();
                // The starting value of 1 is only a default; on a cache miss it is always replaced
                // by the service result, and that result is stored for later calls with the same
                // key.
                rate = service.GetCreditExchangeRate(ctx, orgId, tocurrId, fromcurrId);
                this.dctExchangeRate.Add(creditExgKey, rate);
            }
            return rate;
        }

        /// <summary>
        /// 检查是否有档案对象ID相同,但编码不一样的多条记录
        /// </summary>
        /// <param name="objs"></param>
        private void CheckSameArchiveOfId(DynamicObjectCollection objs)
        {
            List<string> errArchiveObj = new List<string>();
            foreach (var item in objs)
            {
                // A match is another row with equal object type, object id, org, dept, sale group,
                // saler and customer but a different FID. When two rows match each other, both are
                // found, so the same name is added twice.
                Func<DynamicObject, bool> func = delegate(DynamicObject p)
                {
                    return Convert.ToString(p["fobjecttype"]) == Convert.ToString(item["fobjecttype"])
                        && Convert.ToInt64(p["fobjectid"]) == Convert.ToInt64(item["fobjectid"])
                        && Convert.ToInt64(p["FOrgId"]) == Convert.ToInt64(item["FOrgId"])
                        && Convert.ToInt64(p["FDeptId"]) == Convert.ToInt64(item["FDeptId"])
                        && Convert.ToInt64(p["FSaleGroupId"]) == Convert.ToInt64(item["FSaleGroupId"])
                        && Convert.ToInt64(p["FSalerId"]) == Convert.ToInt64(item["FSalerId"])
                        && Convert.ToInt64(p["FCustomerId"]) == Convert.ToInt64(item["FCustomerId"])
                        && Convert.ToInt64(p["FID"]) != Convert.ToInt64(item["FID"]);
                };
                // Each row is compared against the whole collection, so the cost grows with the
                // square of the row count.
                var tempArc = objs.Where(func).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(tempArc))
                {
                    errArchiveObj.Add(Convert.ToString(tempArc["ObjectName"]));
                }
            }

            // 在有多个档案对象ID相同的档案时，抛异常
            if (!ListUtils.IsEmpty(errArchiveObj))
            {
                // Duplicate names from mutual matches are removed here. Names A and B give
                // "【A】【B】".
                var strerrArchiveObj = "【" + string.Join("】【", errArchiveObj.Distinct()) + "】";
                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("信用对象{0}，存在多个信用档案，请删除多余信用档案并重算信用", "004114030032961", SubSystemType.SCM), strerrArchiveObj));
            }
        }
    }
}
