using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 操作结果对象定义
	/// </summary>
	[
	JsonSelfDeserialize,
	JsonWithInstClassName]
	public interface IOperationResult : IInteractionResult
	{
		/// <summary>
		/// 列表起始行
		/// </summary>
		int EntityListStartIndex { get; }
		/// <summary>
		/// 是否成功
		/// </summary>
		bool IsSuccess { get; set; }

		/// <summary>
		/// 是否显示结果，适用于操作后，不把结果显示出来，用于定制页面
		/// </summary>
		bool IsShowMessage { get; set; }

		/// <summary>
		/// 定制消息标识FormId
		/// </summary>
		string CustomMessageFormId { get; set; }

		/// <summary>
		/// 消息打开时的参数
		/// </summary>
		DynamicFormShowParameter CustomMessageFormParameter { get; }

		/// <summary>
		/// 客户端弹出列表消息模型
		/// </summary>
		K3DisplayerModel CustomMessageModel { get; set; }

		/// <summary>
		/// 校验时返回的消息
		/// </summary>
		List<ValidationErrorInfo> ValidationErrors { get; set; }

		/// <summary>
		/// Returns the entries of ValidationErrors raised as warnings, which the caller may let the
		/// user confirm and then continue past.
		/// </summary>
		List<ValidationErrorInfo> GetWarningResults();

		/// <summary>
		/// Returns the entries of ValidationErrors raised as fatal errors; the MessageType enum
		/// marks these as needing an immediate return.
		/// </summary>
		List<ValidationErrorInfo> GetFatalErrorResults();

		/// <summary>
		/// 消息集合
		/// </summary>
		OperateResultCollection OperateResult { get; set; }

		/// <summary>
		/// 是否有任何消息
		/// </summary>
		/// <returns></returns>
		bool HasAnyMessage();

		/// <summary>
		/// 获取用于批量填充的行的数据
		/// </summary>
		IEnumerable<ExtendedDataEntity> Rows { get; }

		/// <summary>
		/// 成功的数据
		/// </summary>
		IEnumerable<DynamicObject> SuccessDataEnity { get; set; }

		/// <summary>
		/// 成功的数据索引字典
		/// </summary>
		Dictionary<object, int> MapSuccessDataEnityIndex { get;}

		/// <summary>
		/// 操作完毕返回的结果
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		object FuncResult { get; set; }
	}
}
