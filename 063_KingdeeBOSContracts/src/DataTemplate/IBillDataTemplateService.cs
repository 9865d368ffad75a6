using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts.DataTemplate
{
	/// <summary>
	/// 单据数据模板服务
	/// </summary>
	public interface IBillDataTemplateService
	{
		/// <summary>
		/// 保存（新增）数据模板信息
		/// </summary>
		/// <param name="ctx">用户上下文</param>
		/// <param name="obj">单据数据模板动态对象</param>
		void Save(Context ctx, DynamicObject obj);
		/// <summary>
		/// 保存（更新）数据模板信息
		/// </summary>
		/// <param name="ctx">用户上下文</param>
		/// <param name="obj">待更新单据数据模板动态对象</param>
		void Update(Context ctx, DynamicObject obj);
		/// <summary>
		/// 更新数据模板名称
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkValue"></param>
		/// <param name="newName"></param>
		void UpdateTemplateName(Context ctx, string pkValue, string newName);
		/// <summary>
		/// 设置默认模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkValue"></param>
		/// <param name="formId"></param>
		void SetDefaultDataTemplate(Context ctx, string pkValue, string formId);
		/// <summary>
		/// 读取单条数据模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="pkValue"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		DynamicObject LoadSingleDataTemplate(Context ctx, string pkValue, BusinessInfo info, string formId);
		/// <summary>
		/// 读取默认模板
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		DynamicObject LoadDefaultDataTemplate(Context ctx, BusinessInfo info, string formId);
	}
}
