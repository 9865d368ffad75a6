/*
 * A titled group of filter cards. Each card row names a form, a filter schema, a detail title, a
 * permission item and a color, and also carries a sequence number and other display settings as
 * plain strings and numbers. Nothing here sorts the list by Seq, and the list stays null until it
 * is assigned.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    public class H5SmartDataViewCards
    {
        public string Title { get; set; }
        public List<FilterCardInfo> FilterCardsInfo { get; set; }
    }

    public class FilterCardInfo
    {
        public long FEntiryID { get; set; }
        public string StdFID { get; set; }
        public int Seq { get; set; }
        public string FormID { get; set; }
        public string FormName { get; set; }
        public string FilterSchemaID { get; set; }
        public string FilterSchemaName { get; set; }
        public string DetailTitle { get; set; }
        public string FormDetailFuncId { get; set; }
        public string PermissionItemID { get; set; }
        public string Customparams { get; set; }
        public string Color { get; set; }
        public int QuickViewId { get; set; }
        public string PLMRealFormID { get; set; }
        
        public bool SumType { get;set;}
    }
}
