/*
 * Defines a list plug-in on AbstractListPlugIn that handles no list events itself and only holds
 * an InnerType string and the FISCLEARINNER field for subclasses.
 */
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
using Kingdee.BOS;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
	[Description("核销记录列表插件-作废")]
	public class MatchRecordList : AbstractListPlugIn
	{
		/// <summary>
		/// Starts null; nothing here reads or assigns it.
		/// </summary>
		public string InnerType { get; set; }

		/// <summary>
		/// Instance field rather than const, so each instance or subclass may reassign it.
		/// </summary>
		protected string FISCLEARINNER = "FISCLEARINNER";
	}
}
