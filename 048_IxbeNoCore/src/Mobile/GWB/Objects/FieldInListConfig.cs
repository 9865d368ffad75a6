namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 单据列表界面字段配置
    /// </summary>
    public class FieldInListConfig : IFieldConfig
    {
        /// <summary>
        /// 顺序
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 字段标识
        /// </summary>
        public string FieldKey { get; set; }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 是否高亮
        /// </summary>
        public bool HightLight { get; set; }

        /// <summary>
        /// 是否关键字段
        /// </summary>
        public bool KeyWord { get; set; }
    }
}
