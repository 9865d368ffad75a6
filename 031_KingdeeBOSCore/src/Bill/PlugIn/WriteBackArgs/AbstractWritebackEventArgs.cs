/*
 * Holds the context shared by state writeback events: the user context, the source bill metadata,
 * the source and target state elements and the state tracker scheme. Every value arrives through
 * the constructor and has a private setter, so a derived class such as
 * AfterSaveWritebackDataEventArgs passes them to this base, and handlers can read them but not
 * replace them.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StateTracker;

namespace Kingdee.BOS.Core.Bill.PlugIn.WriteBackArgs
{
	/// <summary>
	/// 状态写回事件参数抽象基类
	/// </summary>
	public abstract class AbstractWritebackEventArgs : EventArgs
	{
		/// <summary>
		/// 初始化<see cref="AbstractWritebackEventArgs"/>类实例
		/// </summary>
		public AbstractWritebackEventArgs(Context ctx,  BusinessInfo sourceBusinessInfo, BusinessStateElement sourceState, BusinessStateElement targetState, StateTrackerElement stateTrackerSchema)
		{
			this.Context = ctx;
			this.SourceBusinessInfo = sourceBusinessInfo;
			this.SourceState = sourceState;
			this.TargetState = targetState;
			this.StateTrackerSchema = stateTrackerSchema;
		}

		/// <summary>
		/// 用户上下文信息
		/// </summary>
		public Context Context { get; private set; }
		/// <summary>
		/// 来源单据模型元数据
		/// </summary>
		public BusinessInfo SourceBusinessInfo { get; private set; }
		/// <summary>
		/// 来源状态元素
		/// </summary>
		public BusinessStateElement SourceState { get; private set; }
		/// <summary>
		/// 目标状态元素
		/// </summary>
		public BusinessStateElement TargetState { get; private set; }
		/// <summary>
		/// 状态跟踪器方案元素
		/// </summary>
		public StateTrackerElement StateTrackerSchema { get; private set; }
	}
}
