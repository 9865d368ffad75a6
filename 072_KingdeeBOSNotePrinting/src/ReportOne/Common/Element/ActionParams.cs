namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

/// <summary>
/// Bundles the arguments for NewActionControlBindData. Both flags default to false.
/// </summary>
public class ActionParams
{
    /// <summary>
    ///     绑定的数据源
    /// </summary>
    public string DataSource { get; set; }
    
    /// <summary>
    ///     绑定数据源字段名
    /// </summary>
    public string FieldName { get; set; }

    /// <summary>
    ///     绑定的字段对象
    /// </summary>
    public Data.Field BindField { get; set; }

    /// <summary>
    ///     是否需要唯一插入，避免重复
    /// </summary>
    public bool UniqueInsert { get; set; }
    
    /// <summary>
    ///     是否统计一次列
    /// </summary>
    public bool IsStatOnceField { get; set; }
}
