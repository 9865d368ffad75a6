/*
 * Adds a source field and a current source row, typed as object, to the write-back event arguments
 * it inherits.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    public class RuleFirstRunningEventArgs:WriteBackLogicEventArgs
    {
        public Field SourceCommitField { get; set; }
        /// <summary>
        /// 该参数会随着执行规则的逐行运行重新赋值
        /// </summary>
        public object WriteBackSourceRow { get; set; }
    }
}
