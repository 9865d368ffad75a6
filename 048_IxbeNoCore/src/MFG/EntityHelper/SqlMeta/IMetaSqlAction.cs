/*
 * Two small SQL contracts: one renders itself as SQL text, the other carries a settable name.
 */
namespace IxbeNo.Core.MFG.EntityHelper.SqlMeta
{
    /// <summary>
    /// SQL动作接口，SQL中一些存放方法的类需要继承该类，以便实现相应的SQL生成方法
    /// </summary>
    public interface IMetaSqlAction
    {
        string ToSqlString();
    }

    /// <summary>
    /// SQL组成对象元素对象
    /// </summary>
    public interface ISqlMetaItem
    {
        string Name { get; set; }
    }
}
