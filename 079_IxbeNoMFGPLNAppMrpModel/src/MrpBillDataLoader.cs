/*
 * Keeps plan bill data objects in a dictionary keyed by bill id and writes them back to the
 * database. InitBillCache sets up a lazy cache that loads all the given ids in one batch the first
 * time it is read. GetBillData reads from that cache and, on a miss, loads the single bill and
 * adds it. SaveBillDataToDB sets primary keys on every cached object and then saves them all.
 * InitBillCache must run before the other calls, because the cache property stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 计划单据加载器
    /// </summary>
    public class MrpBillDataLoader : IDisposable
    {
        /// <summary>
        /// 计划单据元数据信息
        /// </summary>
        private FormMetadata billMeataData { get; set; }

        /// <summary>
        /// 计划单据数据缓存
        /// </summary>
        private Lazy<Dictionary<string, DynamicObject>> DicBillDataCache { get; set; }

        private Context ctx { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaData"></param>
        public MrpBillDataLoader(Context ctx, FormMetadata metaData)
        {
            this.ctx = ctx;
            this.billMeataData = metaData;
        }

        /// <summary>
        /// 初始化计划单据缓存
        /// </summary>
        /// <param name="lstIds"></param>
        public void InitBillCache(List<string> lstIds)
        {
            // The lambda captures the list reference, so the ids are read at first access of Value
            // and not here. LazyThreadSafetyMode.None adds no locking, so one loader should be
            // used from a single thread.
            DicBillDataCache = new Lazy<Dictionary<string, DynamicObject>>(() =>
            {
                return CreateBillCache(lstIds);
            }, System.Threading.LazyThreadSafetyMode.None);
        }

        /// <summary>
        /// 初始化计划单据缓存
        /// </summary>
        /// <param name="lstDemand"></param>
        /// <param name="getBillIds"></param>
        public void InitBillCache(List<MrpDemandContext> lstDemand, Func<List<MrpDemandContext>, List<string>> getBillIds)
        {
            var ids = getBillIds(lstDemand);
            InitBillCache(ids);
        }

        /// <summary>
        /// 获取单据数据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public DynamicObject GetBillData(string billId)
        {
            DynamicObject dbBillData = null;
            // The first read of Value runs the batch load in CreateBillCache. A bill that cannot
            // be found returns null and is not cached, so each later request for it queries again.
            if (!DicBillDataCache.Value.TryGetValue(billId, out dbBillData))
            {
                dbBillData = AppServiceContext.ViewService.Load(ctx, new object[] { billId }, this.billMeataData.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (dbBillData != null)
                {
                    DicBillDataCache.Value[billId] = dbBillData;
                }
            }

            return dbBillData;
        }

        /// <summary>
        /// 保存单据数据
        /// </summary>
        public void SaveBillDataToDB()
        {
            // If the cache was never read, nothing was loaded or changed. Returning here also
            // avoids reading Value, which would start the batch load only to save it.
            if (!DicBillDataCache.IsValueCreated)
                return;

            if (DicBillDataCache.Value.IsEmpty())
                return;

            DynamicObjectType objectType = this.billMeataData.BusinessInfo.GetDynamicObjectType();

            // Keys are set on the same array contents that the next line saves, using the same
            // object type.
            AppServiceContext.DBService.AutoSetPrimaryKey(ctx, DicBillDataCache.Value.Values.ToArray(), objectType);

            MFGDataManagerUtil.SaveData(ctx, DicBillDataCache.Value.Values.ToArray(), objectType, true, true);
        }

        /// <summary>
        /// 创建计划单缓存数据
        /// </summary>
        /// <param name="lstIds"></param>
        /// <returns></returns>
        private Dictionary<string, DynamicObject> CreateBillCache(List<string> lstIds)
        {
            Dictionary<string, DynamicObject> dicData = new Dictionary<string, DynamicObject>();
            // An empty list skips the query, and every later GetBillData call then loads its bill
            // one at a time.
            if (lstIds.IsEmpty())
                return dicData;

            DynamicObject[] arrData = AppServiceContext.ViewService.Load(ctx, lstIds.Select(p => { return (object)p; }).ToArray(), this.billMeataData.BusinessInfo.GetDynamicObjectType());

            // Ids that Load did not return are simply absent. ToDictionary throws if two loaded
            // objects share the same Id string.
            dicData = arrData.ToDictionary(p => { return p["Id"].ToString(); });

            return dicData;
        }

        public void Dispose()
        {
            // After this, GetBillData and SaveBillDataToDB would hit a null cache until
            // InitBillCache is called again.
            DicBillDataCache = null;
        }
    }
}
