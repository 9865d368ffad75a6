using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体数据绑定接口
	/// </summary>
	public interface IDynamicFormDataBinder
	{
		/// <summary>
		/// 初始化数据绑定器
		/// </summary>
		void Initialize(IDynamicFormState formState, IDynamicFormView view);

		/// <summary>
		/// 绑定数据Model
		/// </summary>
		void BindInitiData();

		/// <summary>
		/// 更新界面数据
		/// </summary>
		void UpdateView();

		/// <summary>
		/// 更新界面状态
		/// </summary>
		void UpdateViewState();

		/// <summary>
		/// 数据修改更新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void ModelService_ModelDataChanged(object sender, ModelDataChangedEventArgs e);

		/// <summary>
		/// 是否需要更新代理属性UI界面
		/// </summary>
		bool IsUpdateProxyField { get; set; }

		/// <summary>
		/// 刷新代理属性，即Field.PropertyObject的值
		/// </summary>
		/// <param name="field">属性模型对象</param>
		/// <param name="row">行号</param>
		void UpdateChildFieldView(Field field, int row);

		/// <summary>
		/// 刷新内码指定的UI值，如刷新编码为“T_NUMBER”的文本框的值
		/// </summary>
		/// <param name="key">支持分录字段键，子分录有效字段键等（eg：字段属性Key="T_NUMBER"，字段属性KeyInEntry="FEntryEntity.T_NUMBER"）</param>
		void UpdateView(string key);

		/// <summary>
		/// 刷新主分录指定行的UI值。如刷新T_NUMBER分录行数据
		/// </summary>
		/// <param name="key">支持分录字段键，子分录有效字段键等</param>
		/// <param name="row">对应分录的行号，0起始</param>
		void UpdateView(string key, int row);

		/// <summary>
		/// 刷新主分录指定行列值
		/// </summary>
		/// <param name="key">支持分录字段键，子分录有效字段键等</param>
		/// <param name="row">对应分录的行号，0起始</param>
		/// <param name="showMkData">刷新时是否更新amountfor金额类数据</param>
		void UpdateView(string key, int row, Boolean showMkData);

		/// <summary>
		/// 切换页签操控
		/// </summary>
		/// <param name="entryKey">分录key</param>
		/// <param name="cmdKey"></param>
		void ChangedPage(string entryKey, string cmdKey);

		/// <summary>
		/// 释放资源
		/// </summary>
		void Release();
	}
}
