namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 单据编辑界面字段配置
    /// </summary>
    public class FieldInEditConfig : IFieldConfig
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

        /// <summary>
        /// 是否预览显示 编辑界面的预览显示，指单据编辑界面上方【预览区域】所展示的字段                  
        /// </summary>
        public bool PreviewDisplay { get; set; }

        /// <summary>
        /// 是否固定显示 编辑界面的固定显示，指固定在单据编辑界面的字段，不在可选列表当中。                   
        /// </summary>
        public bool FixDisplay { get; set; }
    }
}
