/*
 * Stores saved filter history as a filter key paired with a list of typed key/value items.
 */
using System;
using IxbeNo.Core.SCM.Mobile;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    [Serializable]
    public class HisFilterConfigItem
    {
        public string Type { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// All three strings start empty, not null.
        /// </summary>
        public HisFilterConfigItem() 
        {
            Type = string.Empty;
            Key = string.Empty;
            Value = string.Empty;
        }
    }

    [Serializable]
    public class HisFilterConfig
    {
        public SCMMobEnums.FilterKey FilterKey { get; set; }

        public List<HisFilterConfigItem> DetailData { get; set; }

        /// <summary>
        /// This constructor leaves DetailData null; assign a list before adding items.
        /// </summary>
        public HisFilterConfig() 
        { 
        
        }
    }


   
}
