/*
 * Groups the platform context, business info, flow element and process instance that runtime code
 * passes around together. BillFormId is not stored; each read computes it from
 * BusinessInfo.GetForm().Id, so BusinessInfo must be set before that read.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
	/// <summary>
	/// 流程实例上下文
	/// </summary>
	public class ProcInstContext
	{
		/// <summary>
		/// The setters are protected, so outside a derived class these four values can be set only
		/// by this constructor.
		/// </summary>
		public ProcInstContext(Context ctx, BusinessInfo bizInfo, FlowElement process, ProcessInstance procInst, BOSDynamicRow billData)
		{
			BOSContext = ctx;
			BusinessInfo = bizInfo;
			Process = process;
			ProcInst = procInst;
		}
		/// <summary>
		/// 上下文
		/// </summary>
		public Context BOSContext { get; protected set; }
		/// <summary>
		/// 流程结构
		/// </summary>
		public FlowElement Process { get; protected set; }
		/// <summary>
		/// 单据结构
		/// </summary>
		public BusinessInfo BusinessInfo { get; protected set; }
		/// <summary>
		/// 单据标识
		/// </summary>
		public string BillFormId { get { return BusinessInfo.GetForm().Id; } }
		/// <summary>
		/// 流程实例
		/// </summary>
		public ProcessInstance ProcInst { get; protected set; }
	}

}
