/*
 * Serializable carriers for cached layout-card data. LayoutCardCacheData holds one cache record:
 * its id, creation and update times, condition and loaded data as byte arrays, creator, type texts
 * and a status flag. CardCacheDataVaildResult carries an IngoreUpdate flag and remarks.
 */
using System;

namespace Kingdee.BOS.Core.Objects.MainConsole
{



    [Serializable]
    public class LayoutCardCacheData
    {
        public long Fid { get; set; }

        public DateTime UpdateTime { get; set; }

        public DateTime CreateTime { get; set; }

        public string ExtandParameter { get; set; }

        public byte[] Condition { get; set; }

        public byte[] LoadData { get; set; }

        public long CreatorId { get; set; }

        public string ObjectType { get; set; }

        public bool ForbitStatus { get; set; }

        public string CacheType { get; set; }

        public string Remarks { get; set; }

    }


    [Serializable]
    public class CardCacheDataVaildResult
    {
        public bool IngoreUpdate { get; set; }

        public string Remarks { get; set; }
    }

}
