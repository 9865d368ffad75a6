using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 动态窗体样式管理接口
	/// </summary>
	public interface IStyleManager : ISupportInitialize
	{
		/// <summary>
		/// 设置窗体是否可编辑
		/// </summary>
		/// <param name="policyKey">策略Key，比如：可编辑性策略</param>
		/// <param name="value">true(可编辑)/false(不可编辑)</param>
		void SetFormEnabled(string policyKey, bool value);

		/// <summary>
		/// 获取字段可编辑性是否编辑
		/// </summary>
		/// <param name="fieldAppearance">字段</param>
		/// <param name="row">行数据</param>
		/// <returns>true(可编辑)/false(不可编辑)</returns>
		bool GetEnabled(FieldAppearance fieldAppearance, DynamicObject row);

		/// <summary>
		/// 设置控件的可编辑性
		/// </summary>
		/// <param name="key">指定的标志</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>	
		void SetEnabled(string key, string policyKey, bool value);

		/// <summary>
		/// 设置控件的可用性（此策略）；null 表示此策略不再决定它（其他策略决定）
		/// </summary>
		void SetEnabled(string key, string policyKey, bool? value);

		/// <summary>
		/// 设置控件的可编辑性
		/// </summary>
		/// <param name="key">指定的标志</param>
		/// <param name="row">行数据</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetEnabled(string key, DynamicObject row, string policyKey, bool value);

		/// <summary>
		/// 设置字段的可编辑性
		/// </summary>
		/// <param name="fieldAppearance">外观模型</param>
		/// <param name="row">行数据</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetEnabled(FieldAppearance fieldAppearance, DynamicObject row, string policyKey, bool value);


		/// <summary>
		/// 获取控件的可编辑性
		/// </summary>
		/// <param name="controlAppearance">外观模型</param>
		/// <returns>true:可编辑，false:不可编辑</returns>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>
		bool GetEnabled(ControlAppearance controlAppearance);

		/// <summary>
		/// 设置控件的可编辑性
		/// </summary>
		/// <param name="controlAppearance">外观模型</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetEnabled(ControlAppearance controlAppearance, string policyKey, bool value);

		/// <summary>
		/// 获取字段的可编辑性
		/// </summary>
		/// <param name="field">字段</param>
		/// <param name="row">行数据</param>
		/// <returns>true:可编辑，false:不可编辑</returns>
		bool GetEnabled(Field field, DynamicObject row);

		/// <summary>
		/// 设置字段的可编辑性
		/// </summary>
		/// <param name="field">字段</param>
		/// <param name="row">行数据</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetEnabled(Field field, DynamicObject row, string policyKey, bool value);

		/// <summary>
		/// 获取字段的可编辑性
		/// </summary>
		/// <param name="field">字段</param>
		/// <returns>true:可编辑，false:不可编辑</returns>
		bool GetEnabled(Field field);

		/// <summary>
		/// 设置字段的可编辑性
		/// </summary>
		/// <param name="field">字段</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetEnabled(Field field, string policyKey, bool value);

		/// <summary>
		/// 设置实体的的可编辑性
		/// </summary>
		/// <param name="entityApp">实体</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>		
		void SetOnlyEntityEnabled(EntityAppearance entityApp, string policyKey,bool value);

		/// <summary>
		/// 获取弹性区域的可编辑性
		/// </summary>
		/// <param name="key">指定的标志</param>
		/// <returns>true:可编辑，false:不可编辑</returns>
		bool GetFlexEnabled(string key);

		/// <summary>
		/// 获取弹性区域的可编辑性
		/// </summary>
		/// <param name="key">指定的标志</param>
		/// <param name="row">行数据</param>
		/// <returns></returns>
		bool GetFlexEnabled(string key, DynamicObject row);

		/// <summary>
		/// 获取弹性区域的可见性
		/// </summary>
		/// <param name="key">指定的标志</param>
		/// <returns>true:可见，false:不可见</returns>
		bool GetFlexVisible(string key);

		/// <summary>
		/// 设置实体的的可编辑性
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>		
		void SetEnabled(Entity entity, string policyKey, bool value);

		/// <summary>
		/// 获取小数位数据
		/// </summary>
		/// <param name="decimalfieldAppearance">字段模型</param>
		/// <param name="row">数据对象</param>
		/// <returns>短整数</returns>
		short GetScale(DecimalFieldAppearance decimalfieldAppearance, DynamicObject row);

		/// <summary>
		/// 设置小数位数据
		/// </summary>
		/// <param name="decimalfieldAppearance">字段模型</param>
		/// <param name="row">数据对象</param>
		/// <param name="value">数据值</param>
		void SetScale(DecimalFieldAppearance decimalfieldAppearance, DynamicObject row, short value);

		/// <summary>
		/// 获取小数位数据
		/// </summary>
		/// <param name="decimalfieldAppearance">字段模型</param>
		/// <returns>短整数</returns>
		/// <remarks>
		/// 将获取该字段的全局小数位数，不受单元格条件控制位数影响
		/// </remarks>
		short GetScale(DecimalFieldAppearance decimalfieldAppearance);

		/// <summary>
		/// 设置小数位数据
		/// </summary>
		/// <param name="decimalfieldAppearance">字段模型</param>
		/// <param name="value">数据值</param>
		/// <remarks>
		/// 将设置该字段的全局小数位，不受单元格条件控制位数影响
		/// </remarks>
		void SetScale(DecimalFieldAppearance decimalfieldAppearance, short value);

		/// <summary>
		/// 获取控件性的可见性
		/// </summary>
		/// <param name="controlAppearance">外观模型</param>
		/// <returns>true:可见，false:不可见</returns>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>
		bool GetVisible(ControlAppearance controlAppearance);

		/// <summary>
		/// 设置控件的可见性
		/// </summary>
		/// <param name="controlAppearance">外观模型</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetVisible(ControlAppearance controlAppearance, string policyKey, bool value);

		/// <summary>
		/// 设置控件的可见性
		/// </summary>
		/// <param name="controlAppearanceKey">外观模型key</param>
		/// <param name="policyKey">可改动性策略</param>
		/// <param name="value">是否可改动</param>
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>			
		void SetVisible(string controlAppearanceKey, string policyKey, bool value);

		/// <summary>
		/// 移除某行数据的样式
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="row">行数据</param>		
		/// <remarks>务求边编辑边设置，在IFormPlugIn.OnLoad完成最终控制</remarks>	
		void RemoveRowStyleObject(EntryEntity entity, DynamicObject row);

		/// <summary>
		/// 清除实体的样式
		/// </summary>
		void RemoveRowStyleObject(EntryEntity entity);

	}
}
