/*
 * Carries the inputs and outputs of reserve data analysis: material and organization filters, two
 * strings for the link header and entry, and the loaded header and entry rows with lookups by long
 * ID. It also holds the results as pairs of a row and a row collection, and two lists of form
 * field maps. DSFormFieldMap names the columns to read for one form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class ReserveDataAnalysisOption
    {
        /// <summary>
        /// Field initializers create these lists, and the constructor then replaces them with new
        /// empty lists, so both start empty either way.
        /// </summary>
        public List<DSFormFieldMap> DFFMaps = new List<DSFormFieldMap>();
        public List<DSFormFieldMap> SFFMaps = new List<DSFormFieldMap>();

        /// <summary>
        /// RLDatas and RLEDatas are not created here and stay null until assigned. The lookups, by
        /// contrast, start empty.
        /// </summary>
        public ReserveDataAnalysisOption()
        {
            this.MaterialIds = new List<long>();
            this.OrgIds = new List<long>();
            this.RLDataIdGroups = new Dictionary<long, DynamicObject>();
            this.RLEDataIdGroups = new Dictionary<long, IGrouping<long, DynamicObject>>();
            this.RDAResuls = new List<Tuple<DynamicObject, DynamicObjectCollection>>();
            this.DFFMaps = new List<DSFormFieldMap>();
            this.SFFMaps = new List<DSFormFieldMap>();
        }

        /// <summary>
        /// 关联单头
        /// </summary>
        public string TM_PLN_RESERVELINK { get; set; }

        /// <summary>
        /// 关联单分录
        /// </summary>
        public string TM_PLN_RESERVELINKENTRY { get; set; }

        public List<Int64> MaterialIds { get; set; }

        public List<Int64> OrgIds { get; set; }

        public List<DynamicObject> RLDatas { get; set; }

        public Dictionary<Int64, DynamicObject> RLDataIdGroups { get; set; }

        public List<DynamicObject> RLEDatas { get; set; }

        public Dictionary<Int64, IGrouping<Int64, DynamicObject>> RLEDataIdGroups { get; set; }

        public List<Tuple<DynamicObject, DynamicObjectCollection>> RDAResuls { get; set; }
    }

    [Serializable]
    public class DSFormFieldMap
    {
        public String FormId { get; set; }
        public String TgtEntryKey { get; set; }
        public String FBillNo { get; set; }
        public String FSeq { get; set; }
        public String FID { get; set; }
        public String FEntryId { get; set; }
        public String FBaseBusinessQty { get; set; }
        public String Filter { get; set; }
    }
}
