using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Works out field default values for a model; call Initialize first.
    /// </summary>
    public interface IDefaultValueCalculator
    {
        /// <summary>
        /// When true, fields that already have a value are left as they are.
        /// </summary>
        bool SkipIfNotNull { get; set; }

        /// <summary>
        /// The form model the defaults are calculated for.
        /// </summary>
        IDynamicFormModel Model { get; set; }
        /// <summary>
        /// 初始化接口表单模型
        /// </summary>
        /// <param name="model"></param>
        void Initialize(IDynamicFormModel model);

        /// <summary>
        /// 获取当前分录的字段默认值
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowDataEntity"></param>
        /// <param name="row"></param>
        /// <param name="InOpertion">保存操作类型（str：通过字符型返回，动态对象类型为默认）</param>
        void ApplyDefaultValue(Entity entity, DynamicObject rowDataEntity, int row, string InOpertion = "");

        /// <summary>
        /// 获取单据头（第0行）的字段默认值
        /// </summary>
        void ApplyDefaultValue(Entity entity, DynamicObject dataEntity);

        /// <summary>
        /// 计算并设置字段默认值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="rowDataEntity"></param>
        /// <param name="defValue"></param>
        /// <param name="checkNull"></param>
        void ApplyFieldValue(Field field, DynamicObject rowDataEntity, DefaultValue defValue, bool checkNull);

        /// <summary>
        /// 根据实体计算默认值。
        /// </summary>
        /// <param name="field"></param>
        /// <param name="defValue"></param>
        /// <param name="checkNull"></param>
        /// <returns></returns>
        object GetFieldValue(Field field, DefaultValue defValue, bool checkNull);
    }
}
