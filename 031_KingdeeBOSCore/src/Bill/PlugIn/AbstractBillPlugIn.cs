using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
	/// <summary>
	/// 单据界面插件抽象类
	/// 本类实现单据界面插件的框架
	/// 继承本类注意软划重写事件
	/// </summary>
	public abstract class AbstractBillPlugIn : AbstractDynamicFormPlugIn, IBillViewPlugIn, IDynamicFormViewPlugIn, IBillModelPlugIn
    {
		/// <summary>
		/// Hides the base View with the bill view type; the cast throws if the form's view is not a
		/// bill view.
		/// </summary>
		public IBillView View
		{
			get
			{
				return (IBillView)base.View;
			}
		}

		/// <summary>
		/// Hides the base Model with the bill model type; the cast throws if the form's model is not a
		/// bill model.
		/// </summary>
		public new IBillModel Model
		{
			get
			{
				return (IBillModel)base.Model;
			}
		}

		/// <summary>
		/// 页面初始化事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnBillInitialize(BillInitializeEventArgs e)
		{
			// Every event here only hands on to InvokePluginMethod by name; the name string must
			// match the method name exactly.
			InvokePluginMethod("OnBillInitialize", e);
		}

		/// <summary>
		/// 单据：单据转换操作选择后
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			InvokePluginMethod("OnShowConvertOpForm", e);
		}

		/// <summary>
		/// 单据：单据转换规则获取
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnGetConvertRule(GetConvertRuleEventArgs e)
		{
			InvokePluginMethod("OnGetConvertRule", e);
		}

		/// <summary>
		/// 单据追溯场景开始前：显示单据追溯结果
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnShowTrackResult(ShowTrackResultEventArgs e)
		{
			InvokePluginMethod("OnShowTrackResult", e);
		}

		/// <summary>
		/// 创建数据模型前事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void BeforeCreateModelData(EventArgs e)
		{
			InvokePluginMethod("BeforeCreateModelData", e);
		}

		/// <summary>
		/// 加载单据数据
		/// </summary>
		/// <param name="e"></param>
		public virtual void LoadData(LoadDataEventArgs e)
		{
			InvokePluginMethod("LoadData", e);
		}

		/// <summary>
		/// 加载单据后,可以设置界面状态
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterLoadData(EventArgs e)
		{
			InvokePluginMethod("AfterLoadData", e);
		}

		/// <summary>
		/// 保存时事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void BeforeSave(BeforeSaveEventArgs e)
		{
			InvokePluginMethod("BeforeSave", e);
		}

		/// <summary>
		/// 保存失败后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void SaveBillFailed(SaveBillFailedEventArgs e)
		{
			InvokePluginMethod("SaveBillFailed", e);
		}

		/// <summary>
		/// 保存后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterSave(AfterSaveEventArgs e)
		{
			InvokePluginMethod("AfterSave", e);
		}

		/// <summary>
		/// 保存失败后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterSaveFailed(AfterSaveFailedEventArgs e)
		{
			InvokePluginMethod("AfterSaveFailed", e);
		}

		/// <summary>
		/// 提交时事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void BeforeSubmit(BeforeSubmitEventArgs e)
		{
			InvokePluginMethod("BeforeSubmit", e);
		}

		/// <summary>
		/// 提交后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterSubmit(AfterSubmitEventArgs e)
		{
			InvokePluginMethod("AfterSubmit", e);
		}

		/// <summary>
		/// 复制赋值
		/// </summary>
		/// <param name="e"></param>
		public virtual void CopyData(CopyDataEventArgs e)
		{
			InvokePluginMethod("CopyData", e);
		}

		/// <summary>
		/// 复制数据后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterCopyData(CopyDataEventArgs e)
		{
			InvokePluginMethod("AfterCopyData", e);
		}

		/// <summary>
		/// 设置状态前事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void BeforeSetStatus(BeforeSetStatusEventArgs e)
		{
			InvokePluginMethod("BeforeSetStatus", e);
		}

		/// <summary>
		/// 设置状态后事件
		/// </summary>
		/// <param name="e"></param>
		public virtual void AfterSetStatus(AfterSetStatusEventArgs e)
		{
			InvokePluginMethod("AfterSetStatus", e);
		}

		/// <summary>
		/// 检测导入数据
		/// </summary>
		/// <param name="e"></param>
		public virtual void VerifyImportData(VerifyImportDataArgs e)
		{
			InvokePluginMethod("VerifyImportData", e);
		}

		/// <summary>
		/// Called during import before the base data use organisation is looked up.
		/// </summary>
		public virtual void BeforeImportGetBaseDataUseOrg(BeforeGetBaseDataUseOrgArgs e)
		{
			InvokePluginMethod("BeforeImportGetBaseDataUseOrg", e);
		}

		/// <summary>
		/// 单据-下推目标单据成功后，界面关闭前调度执行
		/// </summary>
		/// <param name="e"></param>
		public virtual void OnTargetBillChanged(TargetBillChangedEventArgs e)
        {
			InvokePluginMethod("OnTargetBillChanged", e);
        }
	}
}
