/*
 * Defines serializable filter settings: HisFilterConfig names the filter through FilterKey and
 * lists its options as HisFilterConfigItem entries, each holding a Type, Key and Value string.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;


namespace IxbeNo.Core.FIN.Mobile
{
    [Serializable]
    public class HisFilterConfigItem
    {
        public HisFilterConfigItem()
        {
            // Starting all three as empty strings keeps them non-null after construction.
            this.Type = string.Empty;
            this.Key = string.Empty;
            this.Value = string.Empty;
        }

        //   1. bool,  2. valueTextArry 
        public string Type
        {
            get;
            set;
        }

        public string Key
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

    }

    [Serializable]
    public class HisFilterConfig
    {
        /// <summary>
        /// DetailData is not created here, so it stays null until a caller assigns a list.
        /// </summary>
        public HisFilterConfig()
        {
        }

        public FinMoblieEnums.FilterKey FilterKey
        {
            get;
            set;
        }

        /// <summary>
        ///  返回给前台的数据格式，参考 微商城高级筛选查询项
        ///  如： 后台生成  title = 单据类型   itemList 中包含： 收款单 = 1，  付款单 = 2，   收付单 = 3
        /// </summary>
        public List<HisFilterConfigItem> DetailData
        {
            get;
            set;
        }
    }
}
