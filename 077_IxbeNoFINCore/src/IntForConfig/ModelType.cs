/*
 * Names four model types, whose implicit values 0 to 3 follow declaration order.
 */
namespace IxbeNo.FIN.Core.IntForConfig
{
    public enum ModelType
    {
        // 词频
        TermFrequency,

        // 近优
        RecentPriority,

        // 按关键字关系
        KeywordsRelationship,

        // 上部分配下部分
        Part2Full
    }

}
