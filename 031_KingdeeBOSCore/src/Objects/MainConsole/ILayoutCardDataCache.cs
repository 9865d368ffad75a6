/*
 * A card-data cache provider, identified by FormId, builds a format condition from its parameters.
 * It then updates, validates or handles loaded cache data against JSONObject conditions and a
 * LayoutCardCacheData entry.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    /// <summary>
    /// 卡片数据缓存接口
    /// </summary>
    public interface ILayoutCardDataCache
    {
        JSONObject InitSetFormatCondition(string extparameter, object useparameter);

        string FormId { get; }

        void AfterLoadUpdatedData(JSONObject data, LayoutCardCacheData cachedata);

        JSONObject UpdateDataWithCondition(JSONObject condition, LayoutCardCacheData cachedata);

        CardCacheDataVaildResult VaildUpdateDataWithCondition(JSONObject condition, LayoutCardCacheData cachedata);
    }
}
