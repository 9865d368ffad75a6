/*
 * Bundles the inputs and outputs of a bill conversion: rule key, target form, source rows,
 * selected rows, target entities, related entities and a long-to-long id map. The constructor
 * creates an OperateOption with the variable IsFromCVA set to true, and every operation that
 * receives this option receives that variable with it.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    public class CVAConvertOption
    {
        public string ConvertRuleKey { get; set; }
        public string targetFormId { get; set; }
        public DynamicObjectCollection SourceEntity { get; set; }
        public List<ListSelectedRow> BizSelectRows { get; set; }
        public ExtendedDataEntitySet TargetEntity { get; set; }
        public List<DynamicObject> relaEntitys { get; set; }
        public Dictionary<long, long> cvaToSubEntryIds { get; set; }

        public OperateOption Option { get; set; }

        public CVAConvertOption()
        {
            this.Option = OperateOption.Create();
            this.Option.SetVariableValue("IsFromCVA", true);
        }
    }
}
