namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// The explicit numbers identify areas in the client, so new areas take new numbers and
    /// existing ones are not renumbered.
    /// </summary>
    public enum AreaEnum
    {
        // 搜索条件区
        SearchCondition = 0,
        // 搜索类型区
        SearchType = 1,
        // 搜索输入区
        SearchInput = 2,
        // 相关推荐区
        RecWord = 3,
        // 快捷搜索区
        FastResult = 4,
        // AI智能搜索区
        AiRec = 5,
        //搜索内容区
        Summary = 6,
        //语音识别区
        Asr = 7,
    }

    /// <summary>
    /// The values are contiguous from 0 to 16; renumbering an existing value changes what a stored
    /// or transmitted number means.
    /// </summary>
    public enum SearchActionEnum
    {
        // 搜索条件区
        SearchCondition = 0,
        // 全文检索（命令中心）
        NLPSearch = 1,
        // 相关推荐
        RecWord = 2,
        // 快捷搜索
        FastResult = 3,
        // AI智能搜索
        AiRec = 4,
        // 单个应用命中
        ShowApp = 5,
        // 单个菜单命中
        ShowAppMenu = 6,
        // 菜单列表
        ShowAppMenuList = 7,
        // 单个单据命中
        ShowBillForm = 8,
        // 单据列表
        ShowBillList = 9,
        // 语义搜索列表
        ShowAiSearchList = 10,
        // 知识搜索列表
        ShowHelpList = 11,
        // 打开Url
        OpenUrl = 12,
        // 功能点击
        AddFunClick = 13,
        // 获取AI搜索结果
        GetAIResult = 14,
        // 获取AI智知搜索结果
        GetAIESResult = 15,
        // 打开知识URL
        OpenKnowledgeLink = 16,
    }

    public enum SearchResultAreaEnum
    {
        Title = 0,
        Catalog = 1,
        Detail = 2,
    }

    public enum SearchSummaryTypeEnum
    {
        // 应用结果
        App = 0,
        // 菜单结果
        AppMenu = 1,
        /// <summary>
        /// 知识结果
        /// </summary>
        Help = 2,
    }
}
