namespace IxbeNo.Core.MFG.EnumConst
{
	/// <summary>
	///  生产参数设置 -系统默认参数 常量定义
	/// </summary>
	public static class Consts_PRD_SysPara
	{
		#region 领料对象常量

		/// <summary>
		/// 领料倒冲公式
		/// </summary>
		public const string FKey_LossFormula = "FLossFormula";

		/// <summary>
		/// 领料倒冲公式
		/// </summary>
		public const string OKey_LossFormula = "LossFormula";

		/// <summary>
		/// 领料材料允许使用替代材料
		/// </summary>
		public const string FKey_IsMContainReplace = "FIsMContainReplace";

		/// <summary>
		/// 领料材料允许使用替代材料
		/// </summary>
		public const string OKey_IsMContainReplace = "IsMContainReplace";

		/// <summary>
		/// 领料方式
		/// </summary>
		public const string FKey_LendMode = "FBackFlushModel";

		/// <summary>
		/// 领料方式
		/// </summary>
		public const string OKey_LendMode = "BackFlushModel";

		/// <summary>
		/// 领料时间
		/// </summary>
		public const string FKey_LendTime = "FBackFlushTime";

		/// <summary>
		/// 领料时间
		/// </summary>
		public const string OKey_LendTime = "BackFlushTime";

		/// <summary>
		/// 允许用拆分领料类型
		/// </summary>

		public const string FKey_ReceiveType = "FReceiveType";

		/// <summary>
		/// 允许用拆分领料类型
		/// </summary>

		public const string OKey_ReceiveType = "ReceiveType";

		#endregion 领料对象

		#region 退料对象常量 

		/// <summary>
		/// 退料倒冲公式
		/// </summary>
		public const string FKey_DecuctionFormula = "FDecuctionFormula";

		/// <summary>
		/// 退料倒冲公式
		/// </summary>
		public const string OKey_DecuctionFormula = "DecuctionFormula";

		/// <summary>
		/// 退料时间
		/// </summary>
		public const string FKey_DecuctionTime = "FDecuctionTime";

		/// <summary>
		/// 退料时间
		/// </summary>
		public const string OKey_DecuctionTime = "DecuctionTime";

		#endregion 退料对象

		#region 发退料完工控制对象常量 

		/// <summary>
		/// 发料完工控制范围
		/// </summary>
		public const string FKey_ControlIntensity = "FControlIntensity";

		/// <summary>
		/// 发料完工控制范围
		/// </summary>
		public const string OKey_ControlIntensity = "ControlIntensity";

		/// <summary>
		/// 发料完工控制 强弱度
		/// </summary>
		public const string FKey_ControlItem = "FControlItem";

		/// <summary>
		/// 发料完工控制 强弱度
		/// </summary>
		public const string OKey_ControlItem = "ControlItem";

		#endregion 发退料完工控制对象

		#region 开工控制对象
		/// <summary>
		/// 审核时下达
		/// </summary>
		public const string FKey_IsReleaseWhenApprove = "FIsReleaseWhenApprove";
		/// <summary>
		/// 审核时下达
		/// </summary>
		public const string OKey_IsReleaseWhenApprove = "IsReleaseWhenApprove";
		/// <summary>
		/// 下达时审核PPBOM
		/// </summary>
		public const string FKey_IsAuitPPBOMWhenRelease = "FIsAuitPPBOMWhenRelease";
		/// <summary>
		/// 下达时审核PPBOM
		/// </summary>
		public const string OKey_IsAuitPPBOMWhenRelease = "IsAuitPPBOMWhenRelease";
		#endregion 开工控制对象


		#region 完工控制属性
		/// <summary>
		/// 下达时自动开工
		/// </summary>
		public const string FKey_IsStartWhenRelease = "FIsStartWhenRelease";
		/// <summary>
		/// 下达时自动开工
		/// </summary>
		public const string OKey_IsStartWhenRelease = "IsStartWhenRelease";
		/// <summary>
		/// 领料时自动开工
		/// </summary>
		public const string FKey_IsStartWhenPickMtrl = "FIsStartWhenPickMtrl";
		/// <summary>
		/// 领料时自动开工
		/// </summary>
		public const string OKey_IsStartWhenPickMtrl = "IsStartWhenPickMtrl";
		/// <summary>
		/// 工序序报工自动完工
		/// </summary>
		public const string FKey_IsAutoFinish = "FIsAutoFinish";
		/// <summary>
		/// 工序序报工自动完工
		/// </summary>
		public const string OKey_IsAutoFinish = "IsAutoFinish";

		#endregion 完工控制对象


		#region 工单-拉结
		/// <summary>
		///  主产品入库数量更新拉结比例
		/// </summary>
		public const string FKey_MainStkInQtyToLL = "FMainStkInQtyToLL";

		/// <summary>
		///  主产品入库数量更新拉结比例
		/// </summary>
		public const string OKey_MainStkInQtyToLL = "MainStkInQtyToLL";

		/// <summary>
		///  关联产品入库数量更新拉结比例
		/// </summary>
		public const string FKey_RelateStkInQtyToLL = "FRelateStkInQtyToLL";

		/// <summary>
		///  关联产品入库数量更新拉结比例
		/// </summary>
		public const string OKey_RelateStkInQtyToLL = "RelateStkInQtyToLL";

		#endregion 工单-拉结 

	}
}
