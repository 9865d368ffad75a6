/*
 * List plug-in argument wrapping the SQL builder parameter passed to its constructor; the property
 * cannot be reassigned from outside the class.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 类说明：提供SQL构造参数
    /// </summary>
    public class SqlBuilderParameterArgs : AbstractListArgs
    {
        public SqlBuilderParameter sqlBuilderParameter { get; private set; }
        public SqlBuilderParameterArgs(SqlBuilderParameter sqlBuilderParameter)
        {
            this.sqlBuilderParameter = sqlBuilderParameter;
        }
    }
}
