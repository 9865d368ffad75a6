using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体操作服务插件接口
	/// </summary>
	/// <remarks>
	/// <para class="a">系统业务的操作包括</para>
	/// <para class="b">
	/// 1、保存
	/// 2、审核
	/// 3、重新计算
	/// 4、弃审
	/// 5、删除
	/// ……</para>
	/// </remarks>
	public interface IOperationServicePlugIn
	{
		/// <summary>
		/// 业务模型
		/// </summary>
		BusinessInfo BusinessInfo { get; }


		/// <summary>
		/// 从业务模型
		/// </summary>
		/// <value></value>
		BusinessInfo SubBusinessInfo { get; set; }


		/// <summary>
		/// 表单操作
		/// </summary>
		FormOperation FormOperation { get; }

		/// <summary>
		/// 准备调用操作服务的参数
		/// </summary>
		/// <param name="e">参数</param>
		void OnPrepareOperationServiceOption(OnPrepareOperationServiceEventArgs e);

        /// <summary>
        /// 用于手工选择需要展开的字段
        /// </summary>
		/// <param name="e">参数</param>
        void OnPreparePropertys(PreparePropertysEventArgs e);

		/// <summary>
		/// 在执行操作系统检测验证之前触发执行
		/// </summary>
		/// <param name="e">参数</param>
		void BeforeDoSaveExecute(BeforeDoSaveExecuteEventArgs e);

		/// <summary>
		/// 操作添加验证器
		/// </summary>
		/// <param name="e">参数</param>
		void OnAddValidators(AddValidatorsEventArgs e);

		/// <summary>
		/// 执行操作事务之前触发(开启事务之前)
		/// </summary>
		/// <param name="e">参数</param>
		void BeforeExecuteOperationTransaction(BeforeExecuteOperationTransaction e);

		/// <summary>
		/// 执行操作之后执行(事务已全部提交)
		/// </summary>
		/// <param name="e"></param>
		void AfterExecuteOperationTransaction(AfterExecuteOperationTransaction e);

		/// <summary>
		/// 开启操作事务
		/// </summary>
		/// <param name="e">参数</param>
		void BeginOperationTransaction(BeginOperationTransactionArgs e);

		/// <summary>
		/// 结束操作事务
		/// </summary>
		/// <param name="e">参数</param>
		void EndOperationTransaction(EndOperationTransactionArgs e);

		/// <summary>
		/// 初始化操作结果
		/// </summary>
		/// <param name="result"></param>
		void InitializeOperationResult(IOperationResult result);

		/// <summary>
		/// 在执行校验服务的验证器后触发
		/// </summary>
		/// <param name="e"></param>
		void AfterExecuteValidate(AfterExecuteValidateArgs e);
	}
}
