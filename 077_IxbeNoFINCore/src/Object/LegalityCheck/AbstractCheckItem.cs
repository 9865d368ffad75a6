/*
 * Base for one check item. InitalCheckItem loads its settings from a data row and creates its
 * result holder, and then Execute runs the check, which by default does nothing and reports true.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object.LegalityCheck
{
    public abstract class AbstractCheckItem
    {
        public string Key { get; set; }
        public long Id { get; set; }

        public int SeqIndex { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public OutAcctgCheckShowMode ShowMode { get; set; }

        public OutAcctgCheckResult CheckLevel { get; set; }

        public CheckResult CheckResult { get; set; }

        public string OperSuggest { get; set; }

        /// <summary>
        /// Reads the columns Id, Number, Name, Description, OperSuggest, ShowModel and CheckLevel;
        /// Number goes into Key. The ints are cast to the enums without any range check, and a
        /// DBNull in a numeric column makes Convert throw. Each call builds a fresh CheckResult,
        /// which discards any errors gathered before, and CheckResult stays null until this method
        /// runs.
        /// </summary>
        public virtual bool InitalCheckItem(DynamicObject row)
        {
            this.Id = Convert.ToInt64(row["Id"]);
            this.Key = Convert.ToString(row["Number"]);
            this.Name = Convert.ToString(row["Name"]);
            this.Description = Convert.ToString(row["Description"]);
            this.OperSuggest = Convert.ToString(row["OperSuggest"]);
            this.ShowMode = (OutAcctgCheckShowMode)Convert.ToInt32(row["ShowModel"]);
            this.CheckLevel = (OutAcctgCheckResult)Convert.ToInt32(row["CheckLevel"]);
            //初始化结果
            this.CheckResult = new CheckResult(this);
            return true;
        }

        public virtual bool Execute(Context ctx, OperateOption option)
        {
            return true;
        }
    }
}
