// Written by server B for 055 from 078's callers (declaration level: the rows' members are added when 078 names them).
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    /// <summary>
    /// A reserve-link convert log row (table T_PLN_LINKCONVERTLOG, which 078 ReserveDataService.7.cs reads by FId and
    /// loads, saves and deletes through this type).
    /// </summary>
    public class ReserveLinkConvertLogView : IdView
    {
        public static readonly DynamicObjectType DynamicObjectType = new DynamicObjectType("ReserveLinkConvertLog", IdView.IdViewType, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute() { Alias = "T_PLN_LINKCONVERTLOG" });

        public ReserveLinkConvertLogView(DynamicObject obj) : base(obj) { }
    }

    /// <summary>
    /// A reserve warning row kept in the database (table T_PLN_RESERVEWARNING, which 078 ReserveLinkQueryService.cs
    /// queries by FTRANID).
    /// </summary>
    public class ReserveWarningViewWithDb : IdView
    {
        public static readonly DynamicObjectType DynamicObjectType = new DynamicObjectType("ReserveWarning", IdView.IdViewType, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute() { Alias = "T_PLN_RESERVEWARNING" });

        /// <summary>A new row of the warning type.</summary>
        public ReserveWarningViewWithDb() : base(new DynamicObject(DynamicObjectType)) { }
    }

    /// <summary>A write-off result row (078 WriteOffService builds it over the result form's type).</summary>
    public class WriteOffResultView : DynamicObjectView
    {
        public WriteOffResultView(DynamicObject obj) : base(obj) { }
    }
}
