/*
 * Static entry points for main-console features: menus, recent and favourite functions, search
 * data, H5 card layouts and layout solutions, smart data-view cards, standard 360 console data and
 * light-app login passes. Most methods forward to an IMainConsoleServer obtained from
 * ServiceFactory with the caller's Context. Each such method gets its own service instance, hands
 * back the service result and any out values unchanged, and closes the instance in a finally
 * block, so calls share no state and exceptions reach the caller. A few methods work locally
 * instead: a save/check pair for a per-user "do not show again" flag kept through
 * UserParamterServiceHelper, and a builder of a (type, application name, title) triple for an open
 * page. The check in that pair only sees what the save wrote under the same tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core;
using Kingdee.BOS;
using System.Web;
using Kingdee.BOS.Util;

using Kingdee.BOS.BusinessEntity.MainConsole;
using Kingdee.BOS.DataEntity.KDH5Card;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 加载主控台对象帮助类
    /// </summary>
    public static class MainConsoleServerHelper
    {
        #region 通用方法

        /// <summary>
        /// 获取当前用户下的menu集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>当前用户下的menu集合</returns>
        public static JSONArray GetMenuArray(Context ctx, string strSubSystemId)
        {
            // The shortest menu overload sends only the subsystem id. The siteId and hasOfenFun
            // variants below do not call this method; each calls its own service overload
            // directly, so the three overloads stay independent of one another.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetMenuArray(ctx, strSubSystemId);
            }
            finally
            {
                // CloseService sits in finally, so the instance is released whether the service
                // call returns or throws. Every service-backed method in this class repeats this
                // acquire, call and close shape, and none of them keeps the service between calls.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户下的menu集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>当前用户下的menu集合</returns>
        public static JSONArray GetMenuArray(Context ctx, string strSubSystemId, string siteId)
        {
            // siteId is neither checked nor defaulted here, so a null, empty or whitespace value
            // reaches the service exactly as the caller gave it.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetMenuArray(ctx, strSubSystemId, siteId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户下的menu集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>当前用户下的menu集合</returns>
        public static JSONArray GetMenuArray(Context ctx, string strSubSystemId, string siteId, bool hasOfenFun)
        {
            // hasOfenFun goes untouched to the four-argument service overload. This helper adds no
            // caching of its own, so every call is a fresh service round trip.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetMenuArray(ctx, strSubSystemId, siteId, hasOfenFun);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除缓存MenuArray
        /// </summary>
        public static void ClearMenuArrayCache(Context ctx)
        {
            // Nothing is returned. The clearing happens entirely inside the service for the given
            // context, and this helper keeps no menu data of its own that would also need
            // clearing.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                service.ClearMenuArrayCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户下的MenuArray集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>当前用户下的MenuArray集合</returns>
        public static JSONArray GetHtmlMenuArray(Context ctx, string strSubSystemId, string siteId)
        {
            // This is a separate service entry from GetMenuArray, although both take a subsystem
            // id and a site id. The JSONArray is passed back as the service produced it.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetHtmlMenuArray(ctx, strSubSystemId, siteId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取最近使用单据集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceTypes">最近使用来源类别，可参与NebulaMenuController中的方法取得。</param>
        /// <param name="siteId">站点Id</param>
        /// <param name="fetchCount">默认返回前20条</param>
        /// <returns></returns>
        public static JSONArray GetTopRecentMenus(Context ctx, MenuClickSourceType[] sourceTypes, string siteId, bool ishasofenfun = false, int fetchCount = 20)
        {
            // The defaults are ishasofenfun false and fetchCount 20, and both are forwarded
            // unchanged. fetchCount is not range-checked here, so zero or negative counts reach
            // the service as given.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetTopRecentMenus(ctx, sourceTypes, siteId, ishasofenfun, fetchCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户下的基础资料menu集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>当前用户下的基础资料menu集合</returns>
        public static JSONArray GetSearchMenuData(Context ctx, string siteId)
        {
            // These locals only receive the out results of the longer overload and are then
            // dropped, so callers of this overload get just the menu array.
            HashSet<string> subSystem;
            HashSet<string> allHasPermissionObjectTypes;
            return GetSearchMenuData(ctx, siteId, out subSystem, out allHasPermissionObjectTypes);
        }

        /// <summary>
        /// 获取当前用户下的基础资料menu集合,额外返回查询用的当前用户有权限的所有基础资料
        /// </summary>
        /// <param name="ctx">当前线程性下文</param>
        /// <param name="siteId">所属站点</param>
        /// <param name="allHasPermissionObjectTypes">当前用户有权限的基础资料menu集合</param>
        /// <returns></returns>
        public static JSONArray GetSearchMenuData(Context ctx, string siteId, out HashSet<string> subSystem, out HashSet<string> allHasPermissionObjectTypes)
        {
            // Both out sets are assigned by the service call. If the service throws, the exception
            // leaves after the close, and the caller receives neither the sets nor the array.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSearchMenuData(ctx, siteId, out subSystem, out allHasPermissionObjectTypes);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取当前用户下的基础资料menu集合,搜索菜单增加除了搜索之外的最近使用的单据和常用功能基础资料，最近使用的基本都是单据
        /// </summary>
        /// <param name="ctx">当前线程性下文</param>
        /// <param name="siteId">所属站点</param>
        /// <param name="allHasPermissionObjectTypes">当前用户有权限的基础资料menu集合</param>
        /// <returns></returns>
        public static JSONArray GetSearchMenuDataForRecentMenu(Context ctx, string siteId, out HashSet<string> subSystem, out HashSet<string> allHasPermissionObjectTypes, out JSONArray recentMenuItem)
        {
            // This works like GetSearchMenuData with a third out value, recentMenuItem, which
            // carries the recent items apart from the returned search array. All three out values
            // come from the single service call.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSearchMenuDataForRecentMenu(ctx, siteId, out subSystem, out allHasPermissionObjectTypes, out recentMenuItem);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取React 版本的菜单搜索的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <param name="filterHidedMenu">是否过滤掉在菜单管理里设置为隐藏的菜单</param>
        /// <param name="filterNoPermMenu">是否过滤掉用户无权限的菜单</param>
        /// <returns></returns>
        public static JSONArray GetFullTextSearchMenuData(Context ctx, string siteId, bool filterHidedMenu, bool filterNoPermMenu)
        {
            // Both flags go straight to the service. Per the parameter docs, passing false for
            // both asks for hidden menus and menus the user lacks permission for to stay in the
            // result.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetFullTextSearchMenuData(ctx, siteId, filterHidedMenu, filterNoPermMenu);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定用户下，用户收藏的财务管理
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <param name="isClear">是否为清除入口, 如果为清除入口，只需要把缓存清除即可</param>
        /// <returns>指定用户下的数据</returns>
        public static JSONArray GetMyFavor(Context ctx, string siteId, bool isClear = false)
        {
            // isClear defaults to false. Per its doc, true turns the call into a cache clear, and
            // in that case the JSONArray returned is simply whatever the service sends back.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetMyFavor(ctx, siteId, isClear);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取最近使用单据集合
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <returns>最近使用单据集合</returns>
        public static JSONArray GetRecentFuncSet(Context ctx, string siteId)
        {
            // Only the context and the site id are sent. The set of recent functions is decided
            // entirely by the service for the context's user.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetRecentFuncSet(ctx, siteId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取对象增加的过滤条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<string> GetObjectTypeFilter(Context ctx, string siteId, bool isOrgFilter)
        {
            // The filter strings come straight from the service, and isOrgFilter is forwarded as
            // given. An empty list is passed back unchanged rather than replaced.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetObjectTypeFilter(ctx, siteId, isOrgFilter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断基础资料是否已授权给成指定用户
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <param name="objectId">菜单对象Id</param>
        /// <param name="mainConsolePara">菜单过滤参数</param>
        /// <returns>true-已授权,false-未授权</returns>
        public static bool IsAuthorisedObjectItem(Context ctx, string objectId, MainCFilterParameter mainConsolePara)
        {
            // This checks one object id against the filter parameter. The DataRow overload below
            // runs the same kind of check from a row the caller has already read.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.IsAuthorisedObjectItem(ctx, objectId, mainConsolePara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断基础资料是否已授权给成指定用户
        /// </summary>
        /// <param name="ctx">当前线程上下文</param>
        /// <param name="objectId">菜单对象Id</param>
        /// <param name="mainConsolePara">菜单过滤参数</param>
        /// <returns>true-已授权,false-未授权</returns>
        public static bool IsAuthorisedObjectItem(Context ctx, DataRow dr, MainCFilterParameter mainConsolePara)
        {
            // The whole DataRow goes to the service's row overload. Which columns are read from it
            // is decided there, not in this helper.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.IsAuthorisedObjectItem(ctx, dr, mainConsolePara);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///  判断是否已授权给当前站点的系统详细功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="siteId"></param>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        public static bool IsSiteAuthorisedDetailFunc(Context ctx, string siteId, string detailFuncId)
        {
            // The site id and detail function id are forwarded as given, and the bool comes back
            // unchanged from the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.IsSiteAuthorisedDetailFunc(ctx, siteId, detailFuncId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取H5布局数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public static DynamicObject GetHtml5CardLayoutData(Context ctx, out bool isDefault, bool isClearFPkId = false)
        {
            // isDefault is filled by the service as an out value. isClearFPkId defaults to false
            // and is forwarded unchanged, so callers who omit it get the service's non-clearing
            // behaviour.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetHtml5CardLayoutData(ctx, out isDefault, isClearFPkId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否使用系统提供的默认的方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <returns></returns>
        public static bool CurrentUserIsUseDefaultH5CardLayout(Context ctx, out DynamicObjectCollection dyObj, int FID = -1)
        {
            // This starts as true but is always overwritten by the service result when the call
            // returns. If the call throws, the exception leaves the method and this starting value
            // is never returned.
            bool result = true;
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                // dyObj is assigned by the service as an out argument, and only the context and
                // that out slot are sent.
                result = service.CurrentUserIsUseDefaultH5CardLayout(ctx, out dyObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        /// <summary>
        /// 更新卡片设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static bool UpdateH5CardSetting(Context ctx, int cardId, string setting, out int newCardId)
        {
            // The bool reports the update's outcome, and the card id to use afterwards comes back
            // separately through the out newCardId filled by the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.UpdateH5CardSetting(ctx, cardId, setting, out newCardId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定主系统的子系统功能列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSysId"></param>
        /// <returns></returns>
        public static DataTable GetSystemSubFuncAndDetail(Context ctx, string subSysId)
        {
            // The DataTable is handed back exactly as the service built it for the given subsystem
            // id.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSystemSubFuncAndDetail(ctx, subSysId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过ID获取H5常用功能卡片参数(系统详细功能ID或H5卡片ID)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetCommFuncCardParameterByID(Context ctx, int id)
        {
            // Per its doc, the id may be a detail function id or an H5 card id. This helper does
            // not tell the two apart and sends the int as it is.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetCommFuncCardParameterByID(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取对应详细功能所在的子系统ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        public static string GetSubSystemIdByDetailFuncId(Context ctx, string detailFuncId)
        {
            // The subsystem id string is passed through without changes. Whatever the service
            // returns for an unknown detail function id reaches the caller unchanged.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSubSystemIdByDetailFuncId(ctx, detailFuncId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// 获取当前用户收藏的常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DataTable GetCurrentAllCommFuncCard(Context ctx)
        {
            // Only the context is sent, so the cards returned belong to the context's current
            // user. No separate user id is involved.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetCurrentAllCommFuncCard(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定年份（距离当前年份向过去）向后的几年的当前用户的登录统计信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="months"></param>
        /// <returns>以下拉时间为key，统计时长为value</returns>
        public static Dictionary<string, int> GetDurationOnLineCurUser(Context ctx, int months)
        {
            // months is the only range input. The dictionary, keyed by period text with int
            // durations, is built entirely by the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetDurationOnLineCurUser(ctx, months);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取H5基础功能列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObject[] GetHtml5BaseCardList(Context ctx)
        {
            // The array of base cards is returned as the service produced it. The service sees
            // nothing but the context.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetHtml5BaseCardList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 常用功能菜单从原先的FunctionId变更为CardId(多语言数据中心场景),这里内部做替换
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="functionId">功能Id：有可能是FunctionId，也有可能是CardId</param>
        /// <param name="cardId">CardId</param>
        /// <param name="isUpdateByOftenFunctionId">true：以Fp.Id为条件，否则以Fp.CardId为条件匹配</param>
        public static void UpdateCommonFunctionCardId(Context ctx, string functionId, int cardId, bool isUpdateByOftenFunctionId = true)
        {
            // With isUpdateByOftenFunctionId true (the default), functionId is matched as a
            // function id; with false, it is matched as a card id, as the parameter doc says. Both
            // matching modes run inside the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                service.UpdateCommonFunctionCardId(ctx, functionId, cardId, isUpdateByOftenFunctionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取消卡片缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardCacheDataObject"></param>
        /// <returns></returns>
        public static CardCacheDataObject CardCacheData(Context ctx, CardCacheDataObject cardCacheDataObject)
        {
            // The cache data object goes in and a CardCacheDataObject comes out. The helper
            // neither inspects nor copies either one.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.CardCacheData(ctx, cardCacheDataObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取H5统一应用的菜单列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="nodeid"></param>
        /// <returns></returns>
        public static List<Html5CardInfo> GetUserHtml5StdAppList(Context ctx, long userId, string nodeid)
        {
            // userId travels as its own argument alongside ctx, and nodeid picks the menu node.
            // Both are forwarded without validation.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetUserHtml5StdAppList(ctx, userId, nodeid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取H5统一应用的菜单名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static string GetStdAppMenuName(Context ctx, string nodeId)
        {
            // The node id is forwarded as given, and the name comes back as the service's string.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetStdAppMenuName(ctx, nodeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检查是否能使用H5统一应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static bool CheckIsUseStdApp(Context ctx, string nodeId)
        {
            // This is a plain yes/no from the service for the given node id, with no local
            // fallback.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.CheckIsUseStdApp(ctx, nodeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取H5代办菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static List<H5ToDoListInfo> GetH5ToDoList(Context ctx, string nodeId)
        {
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetH5ToDoList(ctx, nodeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取卡片所属方案的名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemaId"></param>
        /// <returns></returns>
        public static string GetSchemaName(Context ctx, string schemaId)
        {
            // schemaId is a string here and is forwarded without any conversion.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetSchemaName(ctx, schemaId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 更新数据视图卡片的Parm信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <param name="cardInfo"></param>
        /// <param name="CardType"></param>
        public static void UpdteDataViewCardParmInfo(Context ctx, string cardId, string cardInfo, DataViewCardType CardType)
        {
            // cardId is passed as a string, unlike the int and long card ids used elsewhere in
            // this class, and it is forwarded unconverted along with the card type.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                service.UpdteDataViewCardParmInfo(ctx, cardId, cardInfo, CardType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过系统详细功能获取名字（用于编辑）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailFuncId"></param>
        /// <returns></returns>
        public static string GetNameByDetailFuncId(Context ctx, string detailFuncId)
        {
            // The detail function id goes through unchanged, and the name is the service's result.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetNameByDetailFuncId(ctx, detailFuncId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 插入【大数据采集】接口文档上传数据表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inst_Code"></param>
        /// <param name="isAgress"></param>
        [Obsolete("PLease InsertDataForUserPrivacyToBigDataCollection")]
        public static void InsertDataForUserPrivacyBigDataCollection(Context ctx,string inst_Code,bool isAgress)
        {
            // This method is marked obsolete in favour of
            // InsertDataForUserPrivacyToBigDataCollection, which takes an extra versionInfo. This
            // variant still calls its own, separate service method.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                service.InsertDataForUserPrivacyBigDataCollection(ctx,inst_Code,isAgress);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 插入【大数据采集】接口文档上传数据表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inst_Code"></param>
        /// <param name="isAgress"></param>
        public static void InsertDataForUserPrivacyToBigDataCollection(Context ctx, string inst_Code, bool isAgress, string versionInfo)
        {
            // This is the same call as the obsolete variant with versionInfo added, and all four
            // values are forwarded unchanged.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                service.InsertDataForUserPrivacyToBigDataCollection(ctx, inst_Code, isAgress, versionInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据方案的ID,取得所有卡片详情,并且按照不同的布局列数,返回一个dict
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <param name="layoutcols"></param>
        /// <returns>Dictionary,key为布局列的顺序,value是属于该列顺序的卡片列表</returns>
        public static Dictionary<int, List<H5LayoutCadDetail>> GetCardDetailsForColLayout(Context ctx, long solutionid,
            int layoutcols)
        {
            // The result is keyed by column order, with each value holding that column's cards.
            // SaveUserCardLayoutData takes the same dictionary shape as newcardlist, so a loaded
            // layout can be passed back into a save.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetCardDetailsForColLayout(ctx, solutionid, layoutcols);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据方案的ID,取得所有卡片详情,并且按照不同的布局列数,返回一个dict,性能优化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionDyObj"></param>
        /// <param name="layoutcols"></param>
        /// <returns>Dictionary,key为布局列的顺序,value是属于该列顺序的卡片列表</returns>
        public static Dictionary<int, List<H5LayoutCadDetail>> GetCardDetailsForColLayout(Context ctx, DynamicObject solutionDyObj, int layoutcols)
        {
            // This takes an already loaded solution object instead of its id. The grouping by
            // column is the same as in the id overload.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetCardDetailsForColLayout(ctx, solutionDyObj, layoutcols);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取h5布局卡片最大允许的布局列数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetH5CardLayoutAllowDisplayCols(Context ctx)
        {
            // Per the other layout docs, the int returned here is the largest column count a
            // layout may use. It comes straight from the service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetH5CardLayoutAllowDisplayCols(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取得布局方案内的卡片最大的布局列数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <returns></returns>
        public static int GetSolutionCardMaxLayoutColumn(Context ctx, long solutionid)
        {
            // This reports the highest layout column used by any card in the given solution, as
            // computed by the service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetSolutionCardMaxLayoutColumn(ctx, solutionid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取得主控台方案名称(此方案是从‘经典’风格切换到360新风格时候使用)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="localname"></param>
        /// <returns></returns>
        public static string GetCreatePersonalLayoutName(Context ctx, string localname)
        {
            // localname is passed through, and the returned string is the name the service
            // generates or finds.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetCreatePersonalLayoutName(ctx, localname);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 返回用户当前登录的登录巡游类型（360新风格或经典）
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <returns></returns>
        public static string GetUserCurrentLoginLayoutType(Context ctx, long userid, out bool isShowedGuideStdConsole)
        {
            // userid is sent explicitly instead of being read from ctx. isShowedGuideStdConsole is
            // filled by the service as an out value.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetUserCurrentLoginLayoutType(ctx, userid,out isShowedGuideStdConsole);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存用户的布局设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionid"></param>
        /// <param name="newcardlist"></param>
        /// <param name="layoutcols"></param>
        /// <returns></returns>
        public static H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid,
            Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols)
        {
            // This is the shortest save overload, with no name, code or error text. The saved
            // H5LayoutSolution is returned as the service built it.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.SaveUserCardLayoutData(ctx, solutionid, newcardlist, layoutcols);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存布局方案。（增加了名称、编码都可从前端传入，如果方案名称为空，则后端生成方案名称）
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="solutionid">方案Id</param>
        /// <param name="newcardlist">预备保存的用户方案</param>
        /// <param name="layoutcols">布局列数</param>
        /// <param name="layoutName">名称, 当前传入的布局方案名称。如果空或null，则后台自动取得基础布局方案的名称+个人，当前布局方案的crc值</param>
        /// <param name="errMsg">返回布局错误信息</param>
        /// <returns>布局方案实体</returns>
        public static H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid,
            Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols, LocaleValue layoutName, out string errMsg, bool isCheckLayoutName = false)
        {
            // This adds a layout name and an out errMsg. Per the doc, an empty or null name makes
            // the service build one, and isCheckLayoutName defaults to false.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.SaveUserCardLayoutData(ctx, solutionid, newcardlist, layoutcols, layoutName, out errMsg, isCheckLayoutName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存布局方案。
        /// 增加了名称、编码都可从前端传入
        /// 如果方案名称为空
        /// 则后端生成方案编码
        /// 性能优化
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="solutionid">方案Id</param>
        /// <param name="newcardlist">预备保存的用户方案</param>
        /// <param name="layoutcols">布局列数</param>
        /// <param name="layoutName">名称, 当前传入的布局方案名称。如果空或null，则后台自动取得基础布局方案的名称+个人，当前布局方案的RowId值的crc校验值转换成16进制</param>
        /// <param name="billno">编码,当前传入的布局方案编码。如果空或null，则后台自动取得基础布局方案的编码+gRenRoWid</param>
        /// <param name="errMsg">返回布局错误信息</param>
        /// <returns>布局方案实体</returns>
        public static H5LayoutSolution SaveUserCardLayoutData(Context ctx, long solutionid,
            Dictionary<int, List<H5LayoutCadDetail>> newcardlist, int layoutcols, LocaleValue layoutName, string billno,
            out string errMsg, bool isCheckLayoutName = false)
        {
            // This adds billno on top of the name. Per the doc, empty values for either are
            // generated by the service, and errMsg is always an out value filled by the call.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.SaveUserCardLayoutData(ctx, solutionid, newcardlist, layoutcols, layoutName, billno, out errMsg, isCheckLayoutName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 取得当前用户的H5的布局方案列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="defalutlayout">返回当前用户当前登录的布局方案（如果为已设置的布局方案，则为已设置的，否则为基础的）</param>
        /// <returns></returns>
        public static List<H5LayoutSolution> GetCurrentUserLayoutSolution(Context ctx,
            out H5LayoutSolution defalutlayout)
        {
            // The list of solutions is returned, and defalutlayout is set through out to the
            // solution currently in use, whether a personal one or the base one.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetCurrentUserLayoutSolution(ctx, out defalutlayout);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据详细功能ID,获取卡片详情
        /// 卡片可以是常用功能,也可以是自定义的
        /// 自定义的卡片根据，需要根据datatable,纬度和度量获取自生成的RFC报表上的数据
        /// 未初始化的报表，退回基础报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailFunId"></param>
        /// <returns></returns>
        public static JSONArray GetConsoleFunInfoByDetailFuncId(Context ctx, string detailFunId)
        {
            // The whole lookup, including any fallback to a base report described in the doc,
            // happens in the service. The helper only forwards the detail function id.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetConsoleFunInfoByDetailFuncId(ctx, detailFunId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取H5智能卡片列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardid">如果传递了cardid，则说明需要单独刷新某张卡片的数据</param>
        /// <returns></returns>
        public static H5SmartDataViewCards GetH5SmartDataViewCards(Context ctx, long pkValue, long cardid)
        {
            // Per the doc, a supplied cardid means a single card is refreshed. Both numbers are
            // forwarded, and the choice between the full list and one card is made by the service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.GetH5SmartDataViewCards(ctx, pkValue, cardid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存角标信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkValue"></param>
        /// <param name="para"></param>
        public static void InsertOrUpdateLayOutCardInfo(Context ctx, long pkValue, string para)
        {
            // pkValue and the para string are forwarded as given. Whether this inserts or updates
            // is decided by the service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                service.InsertOrUpdateLayOutCardInfo(ctx, pkValue, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 是否允许编辑智能卡片
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardId"></param>
        /// <returns></returns>
        public static bool IsAllowdEditDataViewSmartCard(Context ctx, long cardId)
        {
            // This is a plain permission answer for one card id, straight from the service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.IsAllowdEditDataViewSmartCard(ctx, cardId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否允许编辑主控台(360视图的方案设计界面)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionID"></param>
        /// <returns></returns>
        public static bool IsAllowEditMainConsole(Context ctx, long solutionID)
        {
            // This is a plain permission answer for one layout solution id, straight from the
            // service.
            var service = ServiceFactory.GetService<IMainConsoleServer>(ctx);

            try
            {
                return service.IsAllowEditMainConsole(ctx, solutionID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定用户收藏的监控中心设置表单信息
        /// </summary>
        /// <returns></returns>
        public static List<MonitorCardInfo> GetMyMonitor(Context ctx, int layoutId)
        {
            // layoutId is an int here, while the solution ids in the other layout methods are
            // long. It is forwarded as given.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetMyMonitor(ctx, layoutId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 是否校验当前客户云之家触点形象提升服务免费试用失败(人数不够不予显示)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>
        /// true:触点形象提升服务免费试用失败
        /// false：触点形象提升服务免费试用未失败
        /// isInvite:邀请人数是否已经截止
        /// </returns>
        public static bool VaildShowCloudAppraise(Context ctx, out bool isInvite)
        {
            // isInvite is filled by the service as an out value next to the bool result. Both keep
            // the meanings given in the returns doc.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.VaildShowCloudAppraise(ctx, out isInvite);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 主控台卡片编辑后直接更新卡片标题,提高性能
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="cardInfoId">编辑的数据视图智能卡片Id</param>
        /// <param name="cardName">编辑的数据视图智能卡片标题</param>
        public static void UpdateSmartCartTitleFromEdit(Context ctx, long cardInfoId, string cardName)
        {
            // This writes the title directly for one card id. GetSmartCardTitleFromEdit below
            // reads the title back by the same id.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                service.UpdateSmartCartTitleFromEdit(ctx, cardInfoId, cardName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 主控台卡片编辑后直接获取卡片标题,提高性能(不从H5智能卡片视图方案取数)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="cardInfoId">编辑的数据视图智能卡片Id</param>
        /// <returns>编辑的数据视图智能卡片标题</returns>
        public static string GetSmartCardTitleFromEdit(Context ctx, long cardInfoId)
        {
            // This reads the title stored for a card id, such as one written by
            // UpdateSmartCartTitleFromEdit, straight from the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSmartCardTitleFromEdit(ctx, cardInfoId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 下右弹出框存储不在提醒与否
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="tag">登录后弹出框的标识，PopKey 参考Kingdee.BOS.App.PopKey</param>
        public static void LowerRightPopNotAgainSave(Context ctx, string tag)
        {
            // Both checks guard the save. With a null context or a blank tag, nothing is stored
            // and no error is raised.
            if (ctx != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(tag))
            {
                // This stores the text "1" under the tag for ctx.UserId. LowerRightPopHasNotAgain
                // compares against exactly that value, so the two methods must keep using the same
                // marker.
                UserParamterServiceHelper.Save(ctx, tag, ctx.UserId, "1", "", true);
            }
        }

        /// <summary>
        /// 获取标准版360控制台弹窗信息
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="tag">登录后弹出框的标识，PopKey 参考Kingdee.BOS.App.PopKey</param>
        /// <returns></returns>
        public static bool LowerRightPopHasNotAgain(Context ctx, string tag)
        {
            // This starts as false, so a null context or a blank tag reads as "not suppressed"
            // without touching user parameters.
            bool result = false;
            if (ctx != null
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(tag))
            {
                // The flag is loaded for the same user id and tag key that
                // LowerRightPopNotAgainSave writes to.
                string bContainKey = UserParamterServiceHelper.Load(ctx, tag, ctx.UserId, "");
                // Only the exact text "1" counts. After LowerRightPopNotAgainSave(ctx, tag), the
                // load returns "1" and this gives true; any other stored text gives false.
                result = (bContainKey == "1") ;
            }
            return result;
        }

        /// <summary>
        /// 获取标准版360控制台
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="solutionId"></param>
        /// <returns></returns>
        public static StdConsoleInfo GetStdConsoleInfo(Context ctx, long solutionId)
        {
            // The solution id is forwarded as a long, and the StdConsoleInfo is returned as the
            // service built it.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetStdConsoleInfo(ctx, solutionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取子系统菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystemId"></param>
        /// <returns></returns>
        public static string GetSubSystemMenuIfo(Context ctx, string subSystemId)
        {
            // The menu information comes back as a single string, exactly as the service formats
            // it.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetSubSystemMenuIfo(ctx, subSystemId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取标准版360控制台数据视图信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="toDoListInfo"></param>
        /// <param name="appMenuId"></param>
        /// <returns></returns>
        public static H5SmartDataViewCards GetNewStdDatViewCards(Context ctx, List<H5ToDoListInfo> toDoListInfo,
            string appMenuId)
        {
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetNewStdDatViewCards(ctx, toDoListInfo, appMenuId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建代办清单方案
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        public static void GeneratePersonalToDoListSolution(Context ctx)
        {
            // Only the context is sent, so the to-do list solution is generated for the context's
            // current user, and nothing is returned.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                service.GeneratePersonalToDoListSolution(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 标准版360控制台清单方案部分卡片直接添加自定义列表
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="oldCardId">老卡片Id</param>
        /// <param name="nodeId">本次新操作的节点ID</param>
        /// <param name="seq">卡片Id</param>
        public static string StdConsoleAddCardFromList(Context ctx, string oldCardId, string nodeId, int seq)
        {
            // The old card id, the new node id and the seq number all pass through. The string
            // returned is the service's reply.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.StdConsoleAddCardFromList(ctx, oldCardId, nodeId, seq);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 标准版360控制台更新布局方案名称
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="layoutName">布局方案名称</param>
        /// <param name="solutionId">方案Id</param>
        public static string UpdateLayoutSolutionName(Context ctx, LocaleValue layoutName, long solutionId)
        {
            // The new name and the solution id are forwarded, and the returned string is the
            // service's reply.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.UpdateLayoutSolutionName(ctx, layoutName, solutionId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 标准360校验是否有缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cardcachedata"></param>
        /// <returns></returns>
        public static CardCacheDataVaildResult VaildH5CardLayoutDataCache(Context ctx, LayoutCardCacheData cardcachedata)
        {
            // The cached layout data goes in, and the validity result comes back as a
            // CardCacheDataVaildResult from the service.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.VaildH5CardLayoutDataCache(ctx, cardcachedata);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 生成带授权信息的云之家轻应用免密登录通行证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId">轻应用Id</param>
        /// <param name="urlParam">参数必须URL编码</param>
        /// <param name="clientTypeId">终端类型</param>
        /// <param name="domainName">域名</param>
        /// <param name="siteName">站点名</param>
        /// <returns></returns>
        public static ResultInfo GetVelvaliaLightAppUrl(Context ctx, string appId, string urlParam = "", 
            string clientTypeId = "10203", string domainName = "", string siteName = "", string lgtk = ""
            ,string toEid="")
        {
            // Every default (urlParam, clientTypeId, domainName, siteName, lgtk, toEid) is
            // forwarded as is. Per its doc, urlParam must already be URL-encoded, because this
            // helper does no encoding.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.GetVelvaliaLightAppUrl(ctx, appId,urlParam, clientTypeId 
                    ,domainName,siteName, lgtk,toEid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 将单据的pageid 得到id 元素， 名字等 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="pageid"></param>
        /// <returns>item1=type; item2=appname ; item3:itemname</returns>
        public static Tuple<string, string, string> GetRefNameWithPageid(IDynamicFormView view, string pageid)
        {
            // All three parts start empty, so any lookup that finds nothing or fails leaves an
            // empty string, never null, in the returned tuple.
            string label = "";
            string appName = "";
            string type = "";

            // A blank pageid or a null view returns three empty strings at once, before any view
            // or metadata lookup.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pageid) || view == null)
            {
                return new Tuple<string, string, string>(type, appName, label);
            }

            // GetView looks up the view registered under pageid. When none is found, sView is null
            // and every later step falls back to empty values.
            var sView = string.IsNullOrWhiteSpace(pageid) ? null : view.GetView(pageid);
            // The form id is kept as the last fallback for the label.
            var sKey = sView != null ? ViewUtils.GetFormId(sView) : "";
            label = sView != null ? sView.GetFormTitle() : "";
            // The label comes from the form title, then from the business form's name. This step
            // runs only when the title is blank and the view and its BusinessInfo exist.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(label) && sView != null && sView.BusinessInfo != null)
            {
                label = sView.BusinessInfo.GetForm().Name;
            }

            // For example, a view whose title and form name are both empty ends up labelled with
            // its form id, sKey.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(label))
            {
                label = sKey;
            }

            // The subsystem and top class ids come from the view's open parameters.
            // Whitespace-only ids count as absent and become empty strings.
            string subSystemId = sView != null && sView.OpenParameter != null
                                  && !string.IsNullOrWhiteSpace(sView.OpenParameter.SubSystemId) ? sView.OpenParameter.SubSystemId : "";
            string topClassId = sView != null && sView.OpenParameter != null
                                 && !string.IsNullOrWhiteSpace(sView.OpenParameter.TopClassId) ? sView.OpenParameter.TopClassId : "";
            // The subsystem lookup runs first because it can also supply topClassId when the open
            // parameters lack one. Running the top class lookup first would lose that fallback.
            if (!string.IsNullOrWhiteSpace(subSystemId))
            {
                try
                {
                    // The lookup uses the parent view's context, not the child view's.
                    SubSystem itemsub = MetaDataServiceHelper.GetSubSystemByID(view.Context, subSystemId);
                    if (itemsub != null)
                    {
                        appName = itemsub.Name.ToString();

                        // An explicit TopClassId from the open parameters takes precedence. The
                        // subsystem's TopClassID only fills a blank one.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(topClassId))
                        {
                            topClassId = itemsub.TopClassID;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure in this block, including a null Name, leaves appName empty.
                    // topClassId keeps whatever value it held when the exception occurred.
                    appName = "";
                }
            }

            // Worked case: SubSystemId is set and TopClassId is blank, so topClassId is taken from
            // the subsystem, and that top class's name then becomes the type.
            if (!string.IsNullOrWhiteSpace(topClassId))
            {
                try
                {
                    TopClass topActive = MetaDataServiceHelper.GetTopClassByID(view.Context, topClassId);
                    if (topActive != null)
                    {
                        // ObjectUtils.GetString turns the top class name into the string kept as
                        // the type.
                        type = ObjectUtils.GetString(topActive.Name);
                    }
                }
                catch (Exception)
                {
                    // A failed top class lookup is swallowed and leaves the type empty, while the
                    // application name and label already found are kept.
                    type = "";
                }
            }

            // The tuple order is type, application name, then label, matching Item1 to Item3 in
            // the returns doc.
            return new Tuple<string, string, string>(type, appName, label);
        }

        /// <summary>
        /// 校验方案名称是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="layoutName"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public static string CheckLayoutSolutionName(Context ctx, LocaleValue layoutName, long fid)
        {
            // The layout name and solution id are forwarded. The string returned is the service's
            // answer about whether the name is already taken, and this helper does not interpret
            // it.
            IMainConsoleServer service = ServiceFactory.GetService<IMainConsoleServer>(ctx);
            try
            {
                return service.CheckLayoutSolutionName(ctx, layoutName, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
