using System.Collections.Generic;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.JSON;
using System;
using System.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MainConsole;
using Kingdee.BOS.DataEntity.KDH5Card;
using Kingdee.BOS.Orm.DataEntity;
using Tuple = System.Tuple;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 桌面首页
    /// </summary>
    public interface IMainConsoleServer
    {
        /// <summary>
        /// 获取返回首页菜单或者作业中心菜单
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="strSubSystemId">系统配置Id</param>
        /// <returns></returns>
        JSONArray GetMenuArray(Context ctx, string strSubSystemId);


        /// <summary>
        /// 获取菜单缓存数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        void GetMenuArrayForCache(Context ctx);

        /// <summary>
        /// 清理菜单数据缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        void ClearMenuArrayCache(Context ctx);

        /// <summary>
        /// 获取返回首页菜单或者作业中心菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSubSystemId"></param>
        /// <param name="siteId"></param>
        /// <returns></returns>
        JSONArray GetMenuArray(Context ctx, string strSubSystemId, string siteId);

        /// <summary>
        /// 获取一级,二级菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSubSystemId"></param>
        /// <param name="siteId"></param>
        /// <param name="hasOfenFun"></param>
        /// <returns></returns>
        JSONArray GetMenuArray(Context ctx, string strSubSystemId, string siteId, bool hasOfenFun);

        /// <summary>
        /// HTML variant of GetMenuArray, taking the same subsystem and site Ids.
        /// </summary>
        JSONArray GetHtmlMenuArray(Context ctx, string strSubSystemId, string siteId);

        /// <summary>
        /// 获取当前系统最近打开的菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceTypes"></param>
        /// <param name="siteId"></param>
        /// <param name="ishasofenfun">数据来源</param>
        /// <param name="fetchCount"></param>
        /// <returns></returns>
        JSONArray GetTopRecentMenus(Context ctx, MenuClickSourceType[] sourceTypes, string siteId, bool ishasofenfun = false, int fetchCount = 20);

        /// <summary>
        ///  搜索，菜单和查询表单数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <returns></returns>
        JSONArray GetSearchMenuData(Context ctx, string siteId, out HashSet<string> subSystem,
            out HashSet<string> allHasPermissionObjectTypes);


        /// <summary>
        ///  此接口供电子交付网页搜索模式使用，返回隐藏菜单和无权限菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <returns></returns>
        JSONArray GetSearchMenuDataForRecentMenu(Context ctx, string siteId, out HashSet<string> subSystem,
            out HashSet<string> allHasPermissionObjectTypes, out JSONArray recentMenuItem);

        /// <summary>
        /// 供前端全文搜索功能使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <param name="filterHidedMenu"></param>
        /// <param name="filterNoPermMenu"></param>
        /// <returns></returns>
        JSONArray GetFullTextSearchMenuData(Context ctx, string siteId, bool filterHidedMenu, bool filterNoPermMenu);
        

        /// <summary>
        /// 获取已经收藏的菜单 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <param name="isClear">是否清楚我的收藏缓存</param>
        /// <returns></returns>
        JSONArray GetMyFavor(Context ctx, string siteId, bool isClear = false);

        /// <summary>
        /// 常用功能【功能快捷入口集合】
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <returns></returns>
        JSONArray GetRecentFuncSet(Context ctx, string siteId);
        
        /// <summary>
        /// 返回当前账套站点下拥有的详细功能的业务对象类型集合
        /// </summary>
        /// <param name="ctx">当前用户的上下文环境</param>
        /// <param name="siteId">当前账套站点ID</param>
        /// <param name="isOrgFilter">是否需要组织过滤</param>
        /// <returns>业务对象集合</returns>
        List<string> GetObjectTypeFilter(Context ctx, string siteId, bool isOrgFilter);

        /// <summary>
        /// 根据对象类型判断当前用户对当前组织是否有主控台权限
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="objectId">业务对象内码</param>
        /// <param name="mainConsolePara">过滤参数聚合类</param>
        /// <returns></returns>
        bool IsAuthorisedObjectItem(Context ctx, string objectId, MainCFilterParameter mainConsolePara);

        /// <summary>
        /// 验证当前账套是否允许使用某详细功能菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        bool IsSiteAuthorisedDetailFunc(Context ctx, string siteId, string detailFuncId);

        /// <summary>
        /// 根据对象类型及内码判断当前用户是否有主控台权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dr"></param>
        /// <param name="mainConsolePara"></param>
        /// <returns></returns>
        bool IsAuthorisedObjectItem(Context ctx, DataRow dr, MainCFilterParameter mainConsolePara);

        /// <summary>
        /// 获取布局卡片信息
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        int GetHtml5CardLayoutDataID(Context ctx);


        /// <summary>
        /// 获取或新增布局卡片数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isDefault"></param>
        /// <param name="isClearFPkId"></param>
        /// <returns></returns>
        DynamicObject GetHtml5CardLayoutData(Context ctx, out bool isDefault, bool isClearFPkId = false);

        /// <summary>
        /// 判断用户是否存在应用新方案并适用默认方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dobj">应用新方案tt后最新信息</param>
        /// <returns></returns>
        bool CurrentUserIsUseDefaultH5CardLayout(Context ctx, out DynamicObjectCollection dobj);

        /// <summary>
        /// 编辑布局 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <param name="setting"></param>
        /// <param name="newCardId"></param>
        /// <returns></returns>
        bool UpdateH5CardSetting(Context ctx, int cardId, string setting, out int newCardId);

        /// <summary>
        /// 获取当前系统的菜单，到具体的详细功能的级别
        /// </summary>
        /// <param name="subSysId"></param>
        /// <returns></returns>
        DataTable GetSystemSubFuncAndDetail(Context ctx, string subSysId);

        /// <summary>
        /// 根据id参数值判断是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        string GetCommFuncCardParameterByID(Context ctx, int id);

        /// <summary>
        /// 根据详细功能的菜单ID，获得它所属于的系统功能
        /// </summary>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        string GetSubSystemIdByDetailFuncId(Context ctx, string detailFuncId);

        /// <summary>
        /// 当前账户所有详细功能卡片
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        DataTable GetCurrentAllCommFuncCard(Context ctx);

        /// <summary>
        /// 获取在线人员列表以及最近登陆时间  第一参数 为用户名 （中文名） ，第二参数为登陆次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<string, int> GetDurationOnLineCurUser(Context ctx, int months);

        /// <summary>
        ///带布局数据的cardid
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        DynamicObject[] GetHtml5BaseCardList(Context ctx);

        /// <summary>
        /// 保存统组的卡片数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="functionId">功能code</param>
        /// <param name="cardId">卡片Id</param>
        /// <param name="isUpdateByOftenFunctionId">true：用功能的Id更新常用功能表中的对应菜单信息，false:用菜单的detailFunId更新菜单的信息。</param>
        void UpdateCommonFunctionCardId(Context ctx, string functionId, int cardId, bool isUpdateByOftenFunctionId = true);

        /// <summary>
        /// 获取获取用户合并后的布局卡片信息
        /// </summary>
        List<Html5CardInfo> GetUserHtml5LayoutCardList(Context ctx,long userId);

        /// <summary>
        /// 查找或者新增桌面卡片数据缓存表并返回缓存表id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardCacheDataObject"></param>
        /// <returns></returns>
        CardCacheDataObject CardCacheData(Context ctx, CardCacheDataObject cardCacheDataObject);

        /// <summary>
        /// 获取获取用户合并后的数据
        /// </summary>
        List<Html5CardInfo> GetUserHtml5StdAppList(Context ctx, long userId,string nodeid);

        /// <summary>
        /// 获取标准应用应用名
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        string GetStdAppMenuName(Context ctx,string nodeId);

        /// <summary>
        /// 方案是否符合展现标准应用的条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        bool CheckIsUseStdApp(Context ctx,string nodeId);

        /// <summary>
        /// 获取代办下拉框数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        List<H5ToDoListInfo> GetH5ToDoList(Context ctx, string nodeId);

        /// <summary>
        /// 生成标准应用的个人代办方案
        /// </summary>
        /// <param name="ctx"></param>
        void GeneratePersonalToDoListSolution(Context ctx);

        /// <summary>
        /// 获取标准应用常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oldCardId"></param>
        /// <param name="nodeId"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        string StdConsoleAddCardFromList(Context ctx, string oldCardId, string nodeId, int seq);

        /// <summary>
        /// 获取用户http存活列表
        /// </summary>
        /// <param name="userParameters"></param>
        /// <returns></returns>
        DataSet GetHtml5UserList(Context ctx, Dictionary<string, object> userParameters);

        /// <summary>
        /// H5工作台 查询所有用户桌面卡片
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        Dictionary<int, List<Html5CardInfo>> GetUsersHtml5LayoutCardList(Context ctx, List<int> userIds);

        /// <summary>
        /// Returns the name of the scheme whose Id is given.
        /// </summary>
        string GetSchemaName(Context ctx, string schemaId);

        /// <summary>
        /// Builds the SQL text and its parameters for adding a card to the cache table, but does
        /// not run it. The caller executes the returned pair.
        /// </summary>
        Tuple<string, List<SqlParam>> GetCardCacheInsertItem(Context ctx, Html5CardInfo cardItem, string valueObj);

        /// <summary>
        /// Update counterpart of GetCardCacheInsertItem. It also returns SQL text and parameters
        /// for the caller to run.
        /// </summary>
        Tuple<string, List<SqlParam>> GetCardCacheUpdateItem(Context ctx, Html5CardInfo cardItem, string valueObj);

        /// <summary>
        /// 更新BOS_H5DataViewCardDetailList表中卡片参数信息方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <param name="cardInfo"></param>
        /// <param name="CardType"></param>
        void UpdteDataViewCardParmInfo(Context ctx, string cardId, string cardInfo, DataViewCardType CardType);

        /// <summary>
        /// 根据DetailFunID查询对应的中文名称
        /// </summary>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        string GetNameByDetailFuncId(Context ctx, string detailFuncId);

        /// <summary>
        /// 统计数据收集平台表BOS_CUSTOMEREP_PRIVACY 数据入库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inst_Code">账套Code</param>
        /// <param name="isAgress">是否同意</param>
        [System.Obsolete("PLease InsertDataForUserPrivacyToBigDataCollection")]
        void InsertDataForUserPrivacyBigDataCollection(Context ctx, string inst_Code, bool isAgress);
        
        /// <summary>
        /// 统计数据收集平台表BOS_CUSTOMEREP_PRIVACY 数据入库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inst_Code">账套Code</param>
        /// <param name="isAgress">是否同意</param>
        /// <param name="versionInfo">版本说明</param>
        void InsertDataForUserPrivacyToBigDataCollection(Context ctx, string inst_Code, bool isAgress, string versionInfo);

        /// <summary>
        /// 判断当前用户是否使用了标准应用控制台布局
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userid"></param>
        /// <param name="isShowedGuideStdConsole">是否已经展示过引导页</param>
        /// <returns></returns>
        string GetUserCurrentLoginLayoutType(Context ctx, long userid, out bool isShowedGuideStdConsole);

        /// <summary>
        /// 获取H5格子里允许最大显示的列。
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        int GetH5CardLayoutAllowDisplayCols(Context ctx);

        /// <summary>
        /// 获取方案格子的最分布列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <returns></returns>
        int GetSolutionCardMaxLayoutColumn(Context ctx, Int64 solutionid);

        /// <summary>
        /// 保存传过来的列布局的卡片信息
        /// </summary>
        /// <param name="solutionid">要保存方案ID</param>
        /// <param name="newcardlist">key是列ID 1，2，3 value是该列所包含的方案格子信息</param>
        /// <param name="layoutcols">布局格式。目前支持1-2列，1-3列的布局</param>
        /// <returns></returns>
        H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid, Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols);
        /// <summary>
        /// 保存传过来的列布局的卡片信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <param name="newcardlist"></param>
        /// <param name="layoutcols"></param> <param name="layoutName"></param>
        /// <param name="errMsg"></param>
        /// <param name="isCheckLayoutName"></param>
        /// <returns></returns>
        H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid, Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols, LocaleValue layoutName, out string errMsg, bool isCheckLayoutName = false);

        /// <summary>
        /// Adds billno to the overload above. The same errMsg out parameter and isCheckLayoutName
        /// default apply.
        /// </summary>
        H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid, Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols, LocaleValue layoutName, string billno, out string errMsg, bool isCheckLayoutName = false);

        /// <summary>
        /// 创建标准应用控制台个人方案的方案名称
        /// </summary>
        /// <param name="localname"></param>
        /// <returns></returns>
        string GetCreatePersonalLayoutName(Context ctx, string localname);

        /// <summary>
        /// 取得当前登录用户的所有控制台方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<H5LayoutSolution> GetCurrentUserLayoutSolution(Context ctx, out H5LayoutSolution defalutlayout);

        /// <summary>
        /// 根据列，获取方案的格子详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <param name="layoutcols">布局方式。布局方式为1列：1，布局方式为2列，1-2。布局方式为3列1-3</param>
        /// <returns></returns>
        Dictionary<int, List<H5LayoutCadDetail>> GetCardDetailsForColLayout(Context ctx, Int64 solutionid, int layoutcols);

        /// <summary>
        /// Takes an already loaded solution object instead of an Id, so the caller passes what it
        /// has read and the solution is not looked up by Id.
        /// </summary>
        Dictionary<int, List<H5LayoutCadDetail>> GetCardDetailsForColLayout(Context ctx, DynamicObject solutionDyObj, int layoutcols);

        /// <summary>
        /// 根据详细功能ID获得菜单信息
        /// （菜单关联的功能菜单表数据，使用中文的搞笑字段、图标、连接等信息构成的JSONArray类型对象）
        /// </summary>
        /// <param name="detailFunId"></param>
        /// <returns></returns>
        JSONArray GetConsoleFunInfoByDetailFuncId(Context ctx, string detailFunId);

        /// <summary>
        /// 根据主键和试卡新编号查询智能卡片信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkValue"></param>
        /// <param name="cardid"></param> 
        /// <returns></returns>
        H5SmartDataViewCards GetH5SmartDataViewCards(Context ctx, long pkValue, long cardid);

        /// <summary>
        /// 新增或更新智能卡片布局布局设置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkValue"></param>
        /// <param name="para">卡片参数Json字符串</param>
        void InsertOrUpdateLayOutCardInfo(Context ctx, long pkValue, string para);

        /// <summary>
        /// 判断当前卡片是否有编辑权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <returns></returns>
        bool IsAllowdEditDataViewSmartCard(Context ctx, long cardId);

        /// <summary>
        /// 判断当前登录用户是否有编辑当前卡片的权限。管理员账户，和个人方案可以编辑。标准应用只有管理员账户才可以编辑
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionID"></param>
        /// <returns></returns>
        bool IsAllowEditMainConsole(Context ctx, long solutionID);

        /// <summary>
        /// 是否允许连接监控数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="layoutId"></param>
        /// <returns></returns>
        List<MonitorCardInfo> GetMyMonitor(Context ctx, int layoutId);

        /// <summary>
        /// 实体BOS_H5ToDoUserList表中数据已存在当前账户 则表示可显示AppraiseCard 卡片
        /// 同时还需检查当前账户下用户组织结构是否存在邀请评估的用户组织:IsDelete =0 AND ExtInfo= '{"isExtendedBizUnit"":false} 或为null
        /// 符合上述条件 且isHappyCallSave=false   则返回true
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool VaildShowCloudAppraise(Context ctx, out bool isInvite);

        /// <summary>
        /// 更新智能卡片名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardInfoId"></param>
        /// <param name="cardName"></param>
        void UpdateSmartCartTitleFromEdit(Context ctx, long cardInfoId, string cardName);


        /// <summary>
        /// 返回智能卡片名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardInfoId"></param>
        string GetSmartCardTitleFromEdit(Context ctx, long cardInfoId);


        /// <summary>
        /// 获取标准应用数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionId"></param>
        /// <returns></returns>
        StdConsoleInfo GetStdConsoleInfo(Context ctx, long solutionId);

        /// <summary>
         /// 获取格子菜单信息
         /// </summary>
         /// <param name="ctx"></param>
         /// <param name="subSystemId"></param>
         /// <returns></returns>
        string GetSubSystemMenuIfo(Context ctx, string subSystemId);

        /// <summary>
        /// 获取非标准应用类型的代办实体数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="toDoListInfo"></param>
        /// <returns></returns>
        H5SmartDataViewCards GetNewStdDatViewCards(Context ctx, List<H5ToDoListInfo> toDoListInfo, string appMenuId);

        /// <summary>
        /// 修改布局方案名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="layoutName"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        string UpdateLayoutSolutionName(Context ctx, LocaleValue layoutName, long fid);

        /// <summary>
        /// 验证高可用配置文件是否和缓存保持一致。
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        CardCacheDataVaildResult VaildH5CardLayoutDataCache(Context ctx, LayoutCardCacheData cardcachedata);
        /// <summary>
        /// 根据AppID获取应用配置中的链接地址并验证PC端是否可以正常访问。get
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param> 
        /// <param name="urlParam"></param>
        /// <param name="clientTypeId"></param>
        /// <param name="domainName">账套域名</param>
        /// <param name="siteName"></param>
        /// <param name="lgtk"></param>
        /// <param name="toEid"></param>
        /// <returns></returns>
        ResultInfo GetVelvaliaLightAppUrl(Context ctx, string appId, string urlParam = "", string clientTypeId = "", string domainName = "", string siteName = "", string lgtk = "", string toEid = "");

        /// <summary>
        /// 检查布局方案名称是否已经存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="layoutName"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        string CheckLayoutSolutionName(Context ctx, LocaleValue layoutName, long fid);
    }
} 
