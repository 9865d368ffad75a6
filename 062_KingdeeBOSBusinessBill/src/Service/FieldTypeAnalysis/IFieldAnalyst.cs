namespace Kingdee.BOS.Business.Bill.Service.FieldTypeAnalysis
{
    /// <summary>
    /// 一个字段的一类解析
    /// </summary>
    interface IFieldAnalyst<in DataField>
    {
        /// <summary>
        /// 获取字段的value, 基于DataField的String字段， Value值返回sting
        ///          就是根据字段获取数据
        /// </summary>
        /// <param name="field">字段</param>
        object getFieldValue(DataField field);
    }
}
