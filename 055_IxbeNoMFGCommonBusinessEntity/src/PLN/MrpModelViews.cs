// The views below read and write the named properties of a bill's data object (the ORM names are the
// view's property names, as the bill metadata's property names: "PLBOMENTRY", "PPBomEntry",
// "MrpAdjustData", "ExceptionType", "AdjType", "RLEntryPkId" appear so in the callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel
{
    /// <summary>
    /// An MRP business model (MRP_BUSINESSMODEL).
    /// </summary>
    public class MrpModelView : DynamicObjectView
    {
        public MrpModelView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpModelView(DynamicObject obj)
        {
            return obj == null ? null : new MrpModelView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }

    }

    /// <summary>
    /// An MRP logic unit (MRP_LOGICUNIT).
    /// </summary>
    public class MrpLogicView : DynamicObjectView
    {
        public MrpLogicView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpLogicView(DynamicObject obj)
        {
            return obj == null ? null : new MrpLogicView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }

    }

    /// <summary>
    /// An MRP data policy (MRP_DATAPOLICY).
    /// </summary>
    public partial class MrpPolicyView : DynamicObjectView
    {
        public MrpPolicyView(DynamicObject obj) : base(obj) { }

        public static implicit operator MrpPolicyView(DynamicObject obj)
        {
            return obj == null ? null : new MrpPolicyView(obj);
        }

        public long Id
        {
            get { return this.DataEntity["Id"] == null ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string Number
        {
            get { return Convert.ToString(this.DataEntity["Number"]); }
            set { this.DataEntity["Number"] = value; }
        }

    }
}
