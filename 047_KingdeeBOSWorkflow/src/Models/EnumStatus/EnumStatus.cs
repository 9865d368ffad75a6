using System;

namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
	// Token: 0x02000A40 RID: 2624
	public enum AssignStatus
	{
		// Token: 0x04004A01 RID: 18945
		Pending,
		// Token: 0x04004A02 RID: 18946
		Completed,
		/// <summary>
		/// 已撤销
		/// </summary>
		Cancel,
		AssignmentDone
	}

	// Token: 0x02000A41 RID: 2625
	public enum EnableStatus
	{
		// Token: 0x04004A04 RID: 18948
		Enabled,
		// Token: 0x04004A05 RID: 18949
		Disabled,
		// Token: 0x04004A06 RID: 18950
		Temporary
	}

	// Token: 0x02000A42 RID: 2626
	public enum DefinitionVersionStatus
	{
		// Token: 0x04004A08 RID: 18952
		Activate,
		// Token: 0x04004A09 RID: 18953
		Deactivate,
	    Creating,
	}

	/// <summary>
	/// (已重命名为MessageSenderType)AssignMentSender
	/// </summary>
	// Token: 0x02000A44 RID: 2628
	public enum MessageSenderType
	{
		// Token: 0x04004AA6 RID: 19110
		Admin,
		// Token: 0x04004AA7 RID: 19111
		LastProcessor,
	    Approver,
	    Originator,
	}

	// Token: 0x02000A45 RID: 2629
	public enum DefinitionStatus
	{
		// Token: 0x04004AA9 RID: 19113
		Draft,
		// Token: 0x04004AAA RID: 19114
		Published
	}

	/// <summary>
	/// 映射规则应用结果状态
	/// </summary>
	// Token: 0x02000A46 RID: 2630
	public enum MapStateMqStatus
	{
		/// <summary>
		/// 未处理
		/// </summary>
		// Token: 0x04004AAC RID: 19116
		Untreated,
		/// <summary>
		/// 完成
		/// </summary>
		// Token: 0x04004AAD RID: 19117
		Completed
	}

	/// <summary>
	/// 后台任务状态
	/// </summary>
	// Token: 0x02000A47 RID: 2631
	public enum BackJobStatus
	{
		/// <summary>
		/// 未完成
		/// </summary>
		// Token: 0x04004AAF RID: 19119
		UnComplete,
		/// <summary>
		/// 完成
		/// </summary>
		// Token: 0x04004AB0 RID: 19120
		Complete
	}

	/// <summary>
	/// 移动审批路由排序类型
	/// </summary>
	// Token: 0x02000A48 RID: 2632
	public enum MobileApprovalRouteSortType
	{
		/// <summary>
		/// 无序
		/// </summary>
		// Token: 0x04004AB2 RID: 19122
		None,
		/// <summary>
		/// 倒序
		/// </summary>
		// Token: 0x04004AB3 RID: 19123
		Desc,
		/// <summary>
		/// 顺序
		/// </summary>
		// Token: 0x04004AB4 RID: 19124
		Asc,
	    Reverse,
	}

	// Token: 0x02000A49 RID: 2633
	public enum MemberType
	{
		// Token: 0x04004AB6 RID: 19126
		User,
		// Token: 0x04004AB7 RID: 19127
		Role,
		// Token: 0x04004AB8 RID: 19128
		Position
	}

	// Token: 0x02000A4A RID: 2634
	public enum ASCReceiverStatus
	{
		// Token: 0x04004ABA RID: 19130
		None,
		// Token: 0x04004ABB RID: 19131
		Valid,
		// Token: 0x04004ABC RID: 19132
		Invalid
	}

	// Token: 0x02000A4B RID: 2635
	public enum AddsignReceiverStatus
	{
		// Token: 0x04004ABE RID: 19134
		UnCompleted,
		// Token: 0x04004ABF RID: 19135
		Completed
	}

	// Token: 0x02000A4C RID: 2636
	public enum ASCInvokeInterface
	{
		// Token: 0x04004AC1 RID: 19137
		None,
		// Token: 0x04004AC2 RID: 19138
		StartScan,
		// Token: 0x04004AC3 RID: 19139
		LockImage,
		// Token: 0x04004AC4 RID: 19140
		ReScan,
		// Token: 0x04004AC5 RID: 19141
		CancelScan,
		// Token: 0x04004AC6 RID: 19142
		UpdateImage
	}

	// Token: 0x02000A4D RID: 2637
	public enum ASCEntrustType
	{
		// Token: 0x04004AC8 RID: 19144
		None,
		// Token: 0x04004AC9 RID: 19145
		Constant,
		// Token: 0x04004ACA RID: 19146
		Variable
	}

	/// <summary>
	/// 工作流环节状态
	/// </summary>
	// Token: 0x02000A4E RID: 2638
	public enum ASCAssignStatus
	{
		/// <summary>
		/// 等待分派
		/// </summary>
		// Token: 0x04004ACC RID: 19148
		WaitAssign,
		/// <summary>
		/// 等待手工分派
		/// </summary>
		// Token: 0x04004ACD RID: 19149
		WaitManualAssign,
		// Token: 0x04004ACE RID: 19150
		UnCompleted,
		// Token: 0x04004ACF RID: 19151
		Suspend,
		// Token: 0x04004AD0 RID: 19152
		ScanningAgain,
		// Token: 0x04004AD1 RID: 19153
		Completed,
	    None,
	    NotDealt,
	    Invalid,
	}

	// Token: 0x02000A4F RID: 2639
	public enum ASCAssignPriority
	{
		// Token: 0x04004AD3 RID: 19155
		Normal,
		// Token: 0x04004AD4 RID: 19156
		Urgency
	}

	// Token: 0x02000A50 RID: 2640
	public enum ASCFreezeReason
	{
		// Token: 0x04004AD6 RID: 19158
		None,
		/// <summary>
		/// 挂起
		/// </summary>
		// Token: 0x04004AD7 RID: 19159
		Suspend,
		// Token: 0x04004AD8 RID: 19160
		ScanningAgain
	}

	// Token: 0x02000A52 RID: 2642
	[Serializable]
	public enum AfterAssignDealFormStatus
	{
		// Token: 0x04004ADD RID: 19165
		Close,
		// Token: 0x04004ADE RID: 19166
		NextAssign,
		// Token: 0x04004ADF RID: 19167
		None,
	    showMsg,
	    CloseTab,
	    OpenBillView,
	    Refresh,
	    NewReadOnly,
	}

	// Token: 0x02000A53 RID: 2643
	public enum AddsignType
	{
		// Token: 0x04004AE1 RID: 19169
		Before,
		// Token: 0x04004AE2 RID: 19170
		After,
	    Immediately,
	    Direct,
	    Branch,
	    Order,
	    Parallel,
	    Active,
	}

	// Token: 0x02000A54 RID: 2644
	public enum AddsignCompleteResult
	{
		// Token: 0x04004AE4 RID: 19172
		UnCompleted,
		// Token: 0x04004AE5 RID: 19173
		CompletedCurrentAssign,
		// Token: 0x04004AE6 RID: 19174
		CompletedAssignGroup
	}

	// Token: 0x02000A55 RID: 2645
	public enum AddsignAssignStatus
	{
		// Token: 0x04004AE8 RID: 19176
		UnCompleted,
		// Token: 0x04004AE9 RID: 19177
		Completed
	}

	/// <summary>
	/// 审批环节的购物链结果
	/// </summary>
	// Token: 0x02000A56 RID: 2646
	public enum AssignResultApprovalType
	{
		/// <summary>
		/// 无
		/// </summary>
		// Token: 0x04004AEB RID: 19179
		None,
		/// <summary>
		/// 转发
		/// </summary>
		// Token: 0x04004AEC RID: 19180
		Forward,
		/// <summary>
		/// 驳回
		/// </summary>
		// Token: 0x04004AED RID: 19181
		Reject,
		/// <summary>
		/// 终止
		/// </summary>
		// Token: 0x04004AEE RID: 19182
		Terminate,
		/// <summary>
		/// 普通审批
		/// </summary>
		Normal,
	    REJECTION,
	    BackNode,
	    ApprovalIntermediate,
	    Approve,
	    RejectApproval,
	    ConsentApproval,
	    Button,
	    Agree,
	    Consent,
	    General,
	    Approved,
	    Agreeidea,
	    Counteridea,
	    All,
	}

	// Token: 0x02000A57 RID: 2647
	public enum AddsignApprovalMode
	{
		// Token: 0x04004AF0 RID: 19184
		Parallel
	}

	// Token: 0x02000A58 RID: 2648
	public enum ApprovalItemStatus
	{
		// Token: 0x04004AF2 RID: 19186
		UnCompleted,
		// Token: 0x04004AF3 RID: 19187
		Completed,
		// Token: 0x04004AF4 RID: 19188
		Forwarded = 3,
		// Token: 0x04004AF5 RID: 19189
		Ready,
		/// <summary>
		/// 无
		/// </summary>
		NONE,
		/// <summary>
		/// A new approval item opened for editing (062 WorkflowAssign passes its name as the
		/// "Status" parameter). Value: the next free number, chosen without evidence.
		/// </summary>
		Create = 6,
		/// <summary>
		/// The assignment opened as confirmed / not yet confirmed (005 AssignApprovalHelper parses
		/// the "AssignStatus" parameter by these names). Values: the next free numbers, chosen
		/// without evidence.
		/// </summary>
		CONFIRM = 7,
		UNCONFIRMED = 8,
	    Editable = 9,
	    Viewable = 10,
	    APPROVED = 11,
	    Processing = 12,
	    Done = 13,
	    NOTSET = 14,
	    Approved = 15,
	    Waiting = 16,
	    Submit = 17,
	    HasDone = 18,
	    READED = 19,
	    INVALID = 20,
	    OVERTIME = 21,
	    Reviewing = 22,
	    Hold = 23,
	    Processed = 24,
	    Todo = 25,
	}

	/// <summary>
	/// 日历模板类型
	/// </summary>
	// Token: 0x02000A59 RID: 2649
	public enum CalendarTemplateType
	{
		/// <summary>
		/// 无
		/// </summary>
		// Token: 0x04004AF7 RID: 19191
		None,
		/// <summary>
		/// 生产
		/// </summary>
		// Token: 0x04004AF8 RID: 19192
		Manufacture,
		/// <summary>
		/// 工作流
		/// </summary>
		// Token: 0x04004AF9 RID: 19193
		Workflow
	}

	// Token: 0x02000A5A RID: 2650
	public enum CalendarTemplateDateType
	{
		/// <summary>
		/// 0
		/// </summary>
		// Token: 0x04004AFB RID: 19195
		Zero,
		/// <summary>
		/// 工作时间
		/// </summary>
		// Token: 0x04004AFC RID: 19196
		WorkDay,
		/// <summary>
		/// 休息时间
		/// </summary>
		// Token: 0x04004AFD RID: 19197
		RestDay,
		/// <summary>
		/// 节假日
		/// </summary>
		// Token: 0x04004AFE RID: 19198
		Holiday,
		/// <summary>
		/// 无
		/// </summary>
		// Token: 0x04004AFF RID: 19199
		None
	}

	// Token: 0x02000A5B RID: 2651
	public enum MobileWorkFlowListType
	{
		// Token: 0x04004B01 RID: 19201
		Todo,
		// Token: 0x04004B02 RID: 19202
		Done,
		// Token: 0x04004B03 RID: 19203
		Mine,
	    MyWaitAssignList,
	}

	// Token: 0x02000A5C RID: 2652
	public enum MobileWorkFlowDoneListType
	{
		// Token: 0x04004B05 RID: 19205
		Done,
		// Token: 0x04004B06 RID: 19206
		DoneHis,
		// Token: 0x04004B07 RID: 19207
		Forward,
		// Token: 0x04004B08 RID: 19208
		ForwardHis,
		// Token: 0x04004B09 RID: 19209
		AddSign,
		// Token: 0x04004B0A RID: 19210
		AddSignHis,
	    Todo,
	}

	// Token: 0x02000A5D RID: 2653
	public enum MobileWorkFlowDoneListDate
	{
		// Token: 0x04004B0C RID: 19212
		ThreeMonth,
		// Token: 0x04004B0D RID: 19213
		HalfYear,
		// Token: 0x04004B0E RID: 19214
		Year,
		// Token: 0x04004B0F RID: 19215
		All
	}

	/// <summary>
	/// 移动端审批跳转类型
	/// </summary>
	// Token: 0x02000A5E RID: 2654
	public enum MobileApprovalJumpType
	{
		/// <summary>
		/// 默认
		/// </summary>
		// Token: 0x04004B11 RID: 19217
		Default,
		/// <summary>
		/// 返回待办环节
		/// </summary>
		// Token: 0x04004B12 RID: 19218
		ToDoList,
		/// <summary>
		/// 跳转至下一环节
		/// </summary>
		// Token: 0x04004B13 RID: 19219
		Next,
		/// <summary>
		/// 跳转至详情界面
		/// </summary>
		// Token: 0x04004B14 RID: 19220
		Detail,
		/// <summary>
		/// 跳转至操作选项界面
		/// </summary>
		// Token: 0x04004B15 RID: 19221
		Option,
	    UserSelect,
	    DO_NEXT,
	}

	/// <summary>
	/// Orientation of the mobile signature pad (the user's setting; System = the system parameter's).
	/// Values as 005's settings form binds them: 0 system default, 1 portrait (竖屏), 2 landscape (横屏).
	/// </summary>
	public enum MobileSignDirection
	{
		System = 0,
		Vertical = 1,
		Portrait = Vertical,
		Horizontal = 2,
		Landscape = Horizontal
	}

	// Token: 0x02000A5F RID: 2655
	public enum MobileTodoSortType
	{
		// Token: 0x04004B17 RID: 19223
		Default,
		// Token: 0x04004B18 RID: 19224
		DateDesc,
		// Token: 0x04004B19 RID: 19225
		DateAsc,
		// Token: 0x04004B1A RID: 19226
		NumberDesc,
		// Token: 0x04004B1B RID: 19227
		NumberAsc
	}

	/// <summary>
	/// 移动端审批状态
	/// </summary>
	// Token: 0x02000A60 RID: 2656
	public enum MobileApprovalStatus
	{
		/// <summary>
		/// 审批成功
		/// </summary>
		// Token: 0x04004B1D RID: 19229
		Success,
		/// <summary>
		/// 未找到存在的审批流
		/// </summary>
		// Token: 0x04004B1E RID: 19230
		IsError = 100400,
		/// <summary>
		/// 获取下一环节操作者失败
		/// </summary>
		// Token: 0x04004B1F RID: 19231
		NextHandlerError,
		/// <summary>
		/// 审批提交失败
		/// </summary>
		// Token: 0x04004B20 RID: 19232
		PostError,
		/// <summary>
		/// 当前环节不支持移动审批
		/// </summary>
		// Token: 0x04004B21 RID: 19233
		NoSupportMobile,
		/// <summary>
		/// 交互式环节未完成交互式审批
		/// </summary>
		// Token: 0x04004B22 RID: 19234
		InteractionError,
		/// <summary>
		/// 需要后台授权指定对象令牌
		/// </summary>
		// Token: 0x04004B23 RID: 19235
		NeedCreditApproval
	}
}
