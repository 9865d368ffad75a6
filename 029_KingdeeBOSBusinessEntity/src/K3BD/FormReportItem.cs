/*
 * Gives a typed view over one report row held in a DynamicObject. Each property reads or writes
 * one column under its own key, and the implicit operator lets a DynamicObject be used directly as
 * a FormReportItem.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.K3BD
{
    /// <summary>
    /// FormReport报表对象视图
    /// </summary>
    public class FormReportItem : DynamicObjectView
    {
        public static implicit operator FormReportItem(DynamicObject obj)
        {
            return new FormReportItem(obj);
        }

        public FormReportItem(DynamicObject obj) : base(obj) { }

        public string FOBJECTTYPEID
        {
            get
            {
                // A null cell reads as an empty string rather than null, and any other value goes
                // through Convert.ToString.
                if (this.DataEntity["FOBJECTTYPEID"] != null)
                {
                    return Convert.ToString(this.DataEntity["FOBJECTTYPEID"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["FOBJECTTYPEID"] = value;
            }
        }
        public string FNAME
        {
            get
            {
                if (this.DataEntity["FNAME"] != null)
                {
                    return Convert.ToString(this.DataEntity["FNAME"]);
                }
                return string.Empty;
            }
            set
            {
                this.DataEntity["FNAME"] = value;
            }
        }
        public int FCOUNTS
        {
            get
            {
                // Only a null reference counts as missing and reads as 0. Other values go through
                // Convert.ToInt32, which rounds a decimal to even (2.5 gives 2, 3.5 gives 4) and
                // throws for non-numeric text or a value outside the Int32 range.
                if (this.DataEntity["FCOUNTS"] != null)
                {
                    return Convert.ToInt32(this.DataEntity["FCOUNTS"]);
                }
                return 0;
            }
            set
            {
                // The setter stores the int as given, with no range check.
                this.DataEntity["FCOUNTS"] = value;
            }
        }
        public int FGROWTH
        {
            get
            {
                // Uses the same rule as FCOUNTS: null reads as 0, and anything else goes through
                // Convert.ToInt32.
                if (this.DataEntity["FGROWTH"] != null)
                {
                    return Convert.ToInt32(this.DataEntity["FGROWTH"]);
                }
                return 0;
            }
            set
            {
                this.DataEntity["FGROWTH"] = value;
            }
        }

    }
}
