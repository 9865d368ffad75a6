/*
 * Keeps calculation data per thread in named data slots: a value set under a key is read back only
 * on the same thread until the name is freed, and the first class holds fixed string constants.
 */
using System;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using System.Threading;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.MeldaRo
{
    /// <summary>
    /// 计算缓存常量
    /// </summary>
    public class GartedorCalcCacheConst
    {
        public const string GARTEDOR_CACHECONTEXT = "Context";
        public const string GARTEDOR_KDSCONTEXT= "GARTEDORContext";
        public const string GARTEDOR_CACHEEDALVAVIA = "EDalvaVia";
        public const string GARTEDOR_CACHECALCONTEXT = "GARTEDORCalContext";
        public const string GARTEDOR_REPORTPROPERTY = "ReportProperty";
        public const string GARTEDOR_CACHEARGSEP = "__";

        public const string GARTEDOR_TRANSDIMENSIONLIST = "TransDimensionList";
        public const string GARTEDOR_TRNASRELATIONCOMPANYS = "TransRelationCompanys";
    }
    
    /// <summary>
    /// 计算缓存管理
    /// 缓存按线程数据槽存储
    /// </summary>
    public class GartedorCalcCacheMananger
    {
        public static void SetNamedSlotData(string key, object value)
        {
            // GetNamedDataSlot creates the slot the first time a name is used, so a new key needs
            // no setup.
            LocalDataStoreSlot local_slot = Thread.GetNamedDataSlot(key);
            Thread.SetData(local_slot, value);
        }

        public static object GetNamedSlotData(string key)
        {
            LocalDataStoreSlot local_slot = Thread.GetNamedDataSlot(key);
            // Gives null when this thread has stored nothing under the key, including after the
            // name was freed.
            return Thread.GetData(local_slot);
        }

        public static void FreeNamedSlotData(string key)
        {
            // Frees the name for every thread, so a later set or get with that key uses a new,
            // empty slot.
            Thread.FreeNamedDataSlot(key);
        }

    }


}
