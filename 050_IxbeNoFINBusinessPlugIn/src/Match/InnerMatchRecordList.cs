/*
 * Declares a list plug-in that derives from MatchRecordList without adding or overriding anything,
 * so it behaves exactly as its base list plug-in, including the inherited InnerType property and
 * FISCLEARINNER field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
	[Description("内部清理记录列表插件_作废")]
	public class InnerMatchRecordList : MatchRecordList
	{
	}
}
