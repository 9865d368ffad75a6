namespace Kingdee.BOS.BusinessEntity.Warn.WarnObject
{
    /// <summary>
    /// Plugin registration row for an alert object; Type holds one of the codes in WarnObjConst.
    /// </summary>
    public class WarnObjRegPluginModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public string IsEnable { get; set; }

        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 预警对象
        /// </summary>
        public string WarnObject { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
    }
}
