using System.Collections.Generic;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BasedataController
{
	/// <summary>
	/// 基础资料单据体字段控制器
	/// 实现按需取数、按需赋值要求
	///  注意：实现该接口时，要求构造函数带Context形参（用以初始化插入时超出缓存时指定加载的Context的账套数据）
    /// eg:
    /// public BasedataController(Context ctx)
    ///{
    ///this.Context = ctx;
    ///}
    /// 注意：在获取dynamicform时，需要传入FormRuntime.FullName，保证热启动的元数据也能获取到
	/// </summary>
	public interface IBasedataController
	{
		/// <summary>
		/// 必须加载的字段
		///eg:[billno, name,id]
		/// 用来处理合法性问题的时候用的
		/// </summary>
		/// <returns></returns>
		List<string> GetMustLoadFieldsKey();

		/// <summary>
		/// 获取要加载的字段
		/// 当为null或者0行的时候，不控制
		/// </summary>
		/// <param name="e"></param>
		void GetSelectFields(GetSelectFieldsArgs e);

		/// <summary>
        /// 根据行号构建过滤字符串
        /// </summary>
        /// <param name="e"></param>
		string BuildCoreFilterWithId(BuildCoreFilterWithIdArgs e);

		/// <summary>
        /// 构建全部过滤字符串
        /// </summary>
        /// <param name="e"></param>
		string BuildCoreFilterWithIds(BuildCoreFilterWithIdsArgs e);

		/// <summary>
        /// 根据输入号码构建过滤字符串
        /// </summary>
        /// <param name="e"></param>
		string BuildCoreFilterWithNumber(BuildCoreFilterWithNumberArgs e);

		/// <summary>
        /// 根据行号构建字符串再加新旧数据对比
        /// </summary>
        /// <param name="e"></param>
        string BuildCoreFilterWithField(Base.BasedataController.Args.BuildCoreFilterWithFieldArgs e);

		/// <summary>
        /// 根据行号构建字符串再加新旧数据对比
        /// </summary>
        /// <param name="e"></param>
		string BuildCoreFilter(BuildCoreFilterArgs e);

		/// <summary>
		/// 子基础资料赋值
		/// </summary>
		/// <param name="e"></param>
		void BindValue(BindValueArgs e);

		/// <summary>
		/// 单据体的FlexField附加的界面更新（可选）
		/// </summary>
		/// <param name="e"></param>
		void UpdateView(UpdateViewArgs e);

		/// <summary>
		/// 存储层赋值获得精度（可选，防止父赋值才出现否则取不到精度）
		/// </summary>
		void GetScale(GetScaleArgs e);

		/// <summary>
		/// 单据体的FlexField附加的界面更新需要进行控制的字段keys
		///eg:country,taxrate,material等  
		/// 单据体的FlexField附加的界面更新才出现的
		/// </summary>
		List<string> SelectControlFieldKeys { get; set; }

		/// <summary>
		/// 子基础资料赋值
		/// </summary>
		/// <param name="e"></param>
		void FormatChildStoreValue(FormatChildValueArgs e);

		/// <summary>
		/// 子基础资料赋值
		/// </summary>
		/// <param name="e"></param>
		void FormatChildDisplayValue(FormatChildValueArgs e);

		/// <summary>
        /// 判断是否需要进行子基础资料取值造作
        /// </summary>
        /// <returns></returns>
        bool IsValComControl(string key, DynamicObject baseDataObj, Context ctx = null);

		/// <summary>
        ///     辅助控件显示顺序
        /// </summary>
        /// <param name="view"></param>
        /// <param name="baseDataObj"></param>
        /// <returns>辅助控件显示的顺序</returns>
        List<string> FlexValueDisplayOrder(IDynamicFormView view, DynamicObject baseDataObj);

		/// <summary>
        ///     动态领域辅助资料过滤规则设定，在form的控制器中定义
        /// </summary>
        /// <param name="row"></param>
        /// <param name="key"></param>
        /// <param name="lookUpField"></param>
        /// <param name="Model"></param>
        /// <returns>辅助资料领域显示顺序对应的字段列表</returns>
        string GetFlexFilter(int row, string key, ILookUpField lookUpField, IDynamicFormModel Model);

		/// <summary>
        ///     组织隔离
        ///     根据单据体上的组织信息筛选出辅助属性维度内容
        /// </summary>
        /// <param name="obj">基础资料obj</param>
        /// <param name="field">辅助资料字段</param>
        /// <returns>可用的基础资料</returns>
        List<DynamicObject> GetInUseFlexItemInfo(Context ctx, BusinessInfo info, RelatedFlexGroupField field, DynamicObject obj, string filter, out int flexItemId, out int flexItemMasterId);

		/// <summary>
        ///     从基础资料的辅助资料默认值维度中取辅助属性的默认值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <param name="flexNumber"></param>
        /// <returns></returns>
        DynamicObject GetFlexItemDefValueInfo(Context ctx, DynamicFormShowParameter para, string flexNumber);

		/// <summary>
        ///     设置辅助属性默认值：按条件
        /// </summary>
        /// <param name="afb"></param>
        /// <param name="rowIndex"></param>
        /// <param name="baseField"></param>
        /// <param name="flexField"></param>
        /// <param name="flexFieldKey"></param>
        /// <param name="flexFieldAp"></param>
        void SetDefaulutFlexValue(AbstractFormBusinessService afb, int rowIndex, Field baseField, RelatedFlexGroupField flexField, string flexFieldKey, RelatedFlexGroupFieldAppearance flexFieldAp);

		/// <summary>
        ///     根据辅助资料基础资料，从而获取需要进行控制的辅助资料
        /// </summary>
        /// <param name="baseDataObj">基础资料</param>
        /// <returns>能够进行辅助资料项目显示的字段</returns>
        List<string> GetFlexEnableList(DynamicObject baseDataObj);

		/// <summary>
        /// （单据体中处理的）获取过滤条件（在设置其为null之前）
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		string GetFlexFilterBeforeSetValue(string key);

		/// <summary>
        /// 辅助属性打开前的配置（需要重载）
        /// </summary>
        /// <param name="e"></param>
        void BeforeFlexValComShowForm(BeforeFlexValComShowFormArgs e);

        /// <summary>
        /// 基础资料取数前的动态控制
        /// </summary>
        /// <param name="e"></param>
        void BeforeGetLookUpData(Base.BasedataController.Args.BeforeGetLookUpDataArgs e);
        /// <summary>
        /// 基础资料根据编码赋值前的动态赋值
        /// </summary>
        /// <param name="e"></param>
        void BeforeSetItemValueByNumber(Base.BasedataController.Args.BeforeCtrlSetItemValueByNumberArgs e);
    }
}
