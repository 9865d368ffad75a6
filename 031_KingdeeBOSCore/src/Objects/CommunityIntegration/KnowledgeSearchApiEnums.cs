/*
 * Label and location codes for a knowledge-search request. Member names mix upper and lower case,
 * so Enum.Parse without ignoreCase must match each name exactly, for example "H5" but
 * "silverLight".
 */
namespace Kingdee.BOS.Core.Objects.CommunityIntegration
{
    /// <summary>
    /// 知识搜索标签
    /// </summary>
    public enum KnowledgeSearchApiLabel
    {
        changjianwenti = 0,
        CPGS = 1,
        JHHZ = 2,
        XSRM = 3,
        GJJQ = 4,
        XTX = 5,
        hotest = 6,
        newest = 7
    }

    /// <summary>
    /// 知识搜索位置
    /// </summary>
    public enum KnowledgeSearchApiLocation
    {
        H5 = 0,
        silverLight = 1,
        WPF = 2,
        search = 3,
        releaseNotes = 4,
        frequentlyQuestion = 5,
        advancedSkills = 6,
        domainStart = 7,
        objectStart = 8,
        error = 9
    }
}
