/*
 * Conversion plugin that overrides only the query-preparation hook, setting MergeTableAliases to
 * true. Every other hook keeps the base forwarding.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
	[HotUpdate]
	[Description("单据转换插件——查询准备接口，设置表别名合并")]
	public class OnQueryBuilderParemeter_MergeTableAliases_True : AbstractConvertPlugIn
	{
		public override void OnQueryBuilderParemeter(QueryBuilderParemeterEventArgs e)
		{
			e.MergeTableAliases = true;
		}
	}
}
