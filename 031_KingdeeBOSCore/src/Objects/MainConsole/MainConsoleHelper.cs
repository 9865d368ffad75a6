/*
 * Serves the main console in three ways. A static, process-wide set of form ids is seeded in the
 * static constructor, can be extended at run time, and answers membership checks. Per instance,
 * callers register form and page pairs in a list, publish it with
 * SetMainConsoleInfoInculdeFormsCache, and later read it back filtered by form id; reads go to the
 * cache, not the list, so registrations stay invisible until published. Static helpers push
 * actions to the main edit page view, and two static delegate slots hold callbacks that the first
 * setter fixes until cleared.
 */
using Kingdee.BOS.BusinessEntity.HelpAssistant;
using Kingdee.BOS.BusinessEntity.OnLineTips;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class MainConsoleHelper
    {
        /// <summary>
        /// Used as a set: each key is stored with itself as value, and only key presence is ever
        /// tested.
        /// </summary>
        private static ConcurrentDictionary<string, string> _F1WikiToMenHuForids;

        static MainConsoleHelper()
        {
            // Runs once before the class is first used, so the seed entries exist before any
            // lookup or AddIn call.
            initF1WikiToMenHuFormids();
        }

        public static bool GetF1WikiToMenHu(string formid)
        {
            var s = "";
            // Lookup is case-sensitive with the default string comparer, so "bos_commfunc" does
            // not match "BOS_COMMFUNC". A null formid makes ConcurrentDictionary.TryGetValue throw
            // ArgumentNullException.
            return _F1WikiToMenHuForids != null
                && _F1WikiToMenHuForids.TryGetValue(formid, out s);
        }

        private static void initF1WikiToMenHuFormids()
        {
            _F1WikiToMenHuForids = new ConcurrentDictionary<string, string>();
            _F1WikiToMenHuForids[FormIdConst.BOS_MainConsoleSutra] = FormIdConst.BOS_MainConsoleSutra;
            _F1WikiToMenHuForids[FormIdConst.BOS_HtmlConsoleMain] = FormIdConst.BOS_HtmlConsoleMain;
            _F1WikiToMenHuForids[FormIdConst.BOS_O2OHtmlConsoleMain] = FormIdConst.BOS_O2OHtmlConsoleMain;
            _F1WikiToMenHuForids[FormIdConst.BOS_MainConsoleNewSutra] = FormIdConst.BOS_MainConsoleNewSutra;
            _F1WikiToMenHuForids[FormIdConst.BOS_INFOPANEL] = FormIdConst.BOS_INFOPANEL;
            _F1WikiToMenHuForids["BOS_MainSystemSubMenu_StdGUI"] = "BOS_MainSystemSubMenu_StdGUI";
            _F1WikiToMenHuForids["BOS_COMMFUNC"] = "BOS_COMMFUNC";
            _F1WikiToMenHuForids["WF_Worklist_IndexMain"] = "WF_Worklist_IndexMain";
            _F1WikiToMenHuForids["BOS_INFOFLOWLAYOUTPANEL_SMARTCARD"] = "BOS_INFOFLOWLAYOUTPANEL_SMARTCARD";
            _F1WikiToMenHuForids["BOS_HtmlConsoleMainFooter"] = "BOS_HtmlConsoleMainFooter";
        }

        public static void AddInF1WikiToMenHuFormids(string formid)
        {
            if (string.IsNullOrWhiteSpace(formid)
                || _F1WikiToMenHuForids == null)
            {
                return;
            }
            // The update delegate returns the key, which equals the stored value, so adding an id
            // already present leaves the set unchanged.
            _F1WikiToMenHuForids.AddOrUpdate(formid, formid, (x, y) => x);
        }

        /// <summary>
        /// Instance list filled by AddMainConsoleInfoInculdeForm; it is only read when
        /// SetMainConsoleInfoInculdeFormsCache puts it into the cache.
        /// </summary>
        private List<MainConsoleInfoInculdeForm> _MainConsoleInfoInculdeFormList = new List<MainConsoleInfoInculdeForm>();

        /// <summary>
        /// 将界面中有注册的显示页增加到当前集合中
        /// </summary>
        public void AddMainConsoleInfoInculdeForm(string formid, string pageid)
        {
            // Duplicates are not checked, so registering the same form and page twice yields two
            // entries once published.
            _MainConsoleInfoInculdeFormList.Add(new MainConsoleInfoInculdeForm { Formid = formid, Pageid = pageid });
        }

        /// <summary>
        /// 清空缓存中的 _MainConsoleInfoInculdeFormList
        /// </summary>
        public void ClearMainConsoleInfoInculdeForms(Context ctx, string currentSiteId)
        {
            _MainConsoleInfoInculdeFormList.Clear();
            // Both places are cleared because GetMainConsoleInfoInculdeFormsCache reads only the
            // cache; clearing the list alone would leave old entries visible.
            CleartMainConsoleInfoInculdeFormsCache(ctx, currentSiteId);
        }

        public MainConsoleInfoInculdeForm[] GetMainConsoleInfoInculdeForms(Context ctx, string currentSiteId, string formid)
        {
            var list = GetMainConsoleInfoInculdeFormsCache(ctx, currentSiteId);
            if (list != null
                && list.Count > 0)
            {
                // Null means nothing is cached, while an empty array means entries exist but none
                // match. For example, a cache holding [A/p1, B/p2] queried with formid "C" gives
                // an empty array.
                return list.Where(x => x.Formid == formid).ToArray();
            }
            return null;
        }

        public MainConsoleInfoInculdeForm[] GetMainConsoleInfoInculdeForms(Context ctx, string currentSiteId, string[] formids)
        {
            if (formids != null)
            {
                var list = GetMainConsoleInfoInculdeFormsCache(ctx, currentSiteId);
                if (list != null
                    && list.Count > 0)
                {
                    // Returns every cached entry whose Formid appears in formids; a null formids
                    // array returns null, the same as an empty cache.
                    return list.Where(x => formids.Contains(x.Formid)).ToArray();
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 将内存集合设置到缓存中
        /// </summary>
        public void SetMainConsoleInfoInculdeFormsCache(Context ctx, string currentSiteId)
        {
            // An empty list writes nothing, so it cannot wipe an earlier cache entry;
            // ClearMainConsoleInfoInculdeForms does that.
            if (_MainConsoleInfoInculdeFormList != null
                && _MainConsoleInfoInculdeFormList.Count > 0)
            {
                var cachekey = GetMainConsoleInfoInculdeFormsCacheKey(ctx);
                // The old entry is cleared first, then the current list is stored under the same
                // area key, site id and cache key.
                CacheUtil.ClearCache(ctx.GetAreaCacheKey(), currentSiteId, cachekey);
                CacheUtil.SetCache(ctx.GetAreaCacheKey(), currentSiteId, cachekey, this._MainConsoleInfoInculdeFormList);
            }
        }

        /// <summary>
        /// 从缓存获取主操作台要计算红点的单据集合
        /// </summary>
        public List<MainConsoleInfoInculdeForm> GetMainConsoleInfoInculdeFormsCache(Context ctx, string currentSiteId)
        {
            List<MainConsoleInfoInculdeForm> result = null;
            var cachekey = GetMainConsoleInfoInculdeFormsCacheKey(ctx);
            var list = CacheUtil.GetCache(ctx.GetAreaCacheKey(), currentSiteId, cachekey) as List<MainConsoleInfoInculdeForm>;
            if (list != null
                && list.Count > 0)
            {
                result = list;
            }
            return result;
        }

        /// <summary>
        /// 清理缓存中的 _MainConsoleInfoInculdeFormList
        /// </summary>
        private void CleartMainConsoleInfoInculdeFormsCache(Context ctx, string currentSiteId)
        {
            var cachekey = GetMainConsoleInfoInculdeFormsCacheKey(ctx);
            CacheUtil.ClearCache(ctx.GetAreaCacheKey(), currentSiteId, cachekey);
        }

        private string GetMainConsoleInfoInculdeFormsCacheKey(Context ctx)
        {
            // The key is scoped by database, user name, user id and client type. For example, DBId
            // "D1", UserName "u" and UserId 100 give
            // "D1_u_100_{ClientType}_MainConsoleInfoInculdeFormsCache"; the area key and site id
            // passed alongside narrow it further.
            return string.Format("{0}_{1}_{2}_{3}_MainConsoleInfoInculdeFormsCache", ctx.DBId, ctx.UserName, ctx.UserId, ctx.ClientType);
        }


        /// <summary>
        /// 设置按钮消息图标为高亮提醒
        /// </summary>
        public static void SetBtnMessageIsHighlightRemind(IDynamicFormView view, bool ishigh)
        {
            // Changes target the main edit page view found from the caller; if none is found,
            // nothing happens.
            var _view = ViewUtils.GetMainEditPageView(view);
            if (_view != null)
            {
                _view.GetControl("FBtnMessage").SetCustomPropertyValue("IsHighLightRemind", ishigh);
                if (view != _view)
                {
                    view.SendDynamicFormAction(_view);
                }
            }
        }

        /// <summary>
        /// 设置消息按钮图标的tooltip
        /// </summary>
        public static void SetBtnMessageToolTip(IDynamicFormView view, string tooltip)
        {
            // Unlike the highlight setter, this also checks that the layout defines FBtnMessage
            // before invoking SetToolTip on it.
            var _view = ViewUtils.GetMainEditPageView(view);
            if (_view != null
                && FindControl(_view, "FBtnMessage"))
            {
                _view.GetControl("FBtnMessage").InvokeControlMethod("SetToolTip", tooltip);
                if (view != _view)
                {
                    view.SendDynamicFormAction(_view);
                }
            }
        }

        public static void RaiseHelpAssistant(IDynamicFormView view, string subsystemid, string formid)
        {
            if (view == null)
            {
                return;
            }
            if (subsystemid.IsNullOrEmptyOrWhiteSpace()
                && formid.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // When both ids are given, formid wins: subsystemid "S" with formid "F" gives
            // clickmodel "formidclick" and modelvalue "F", while an empty formid gives
            // "sysmenuclick" and "S".
            var _view = ViewUtils.GetMainEditPageView(view);
            if (_view != null)
            {
                var json = new JSONObject();
                json["showmaintabhelp"] = true;
                json["clickmodel"] = formid.IsNullOrEmptyOrWhiteSpace()
                    ? "sysmenuclick"
                    : "formidclick";
                json["modelvalue"] = formid.IsNullOrEmptyOrWhiteSpace()
                    ? subsystemid
                    : formid;
                _view.AddAction("RaiseHelpAssistant", json);
                // Here the action is sent even when view is the main view itself, unlike the two
                // button setters.
                view.SendDynamicFormAction(_view);
            }
        }

        /// <summary>
        /// Callback slot: the first non-null value passed to SetGobalHelpassisInfoGetDefine sticks,
        /// and later calls are ignored until ClearGobalDefine resets it to null. Getters may
        /// therefore return null.
        /// </summary>
        private static Func<HelpAssistFormInfo, HelpAssistantantInfo> _helpassisext;

        public static void SetGobalHelpassisInfoGetDefine(Func<HelpAssistFormInfo, HelpAssistantantInfo> gethelpinfoext)
        {
            if (_helpassisext == null)
            {
                _helpassisext = gethelpinfoext;
            }
        }

        public static Func<HelpAssistFormInfo, HelpAssistantantInfo> GetHelpassisInfoGetDefine()
        {
            return _helpassisext;
        }

        public static void ClearGobalDefine()
        {
            _helpassisext = null;
        }

        /// <summary>
        /// Same set-once-until-cleared rule as _helpassisext, managed by the three LineTipInfos
        /// methods below.
        /// </summary>
        private static Func<OnLineTipsFormInfo, List<OnlineTips>> _getonlinetipinfos;

        public static void ClearGobalGetLineTipInfosDefine()
        {
            _getonlinetipinfos = null;
        }

        public static void SetGobalGetLineTipInfosDefine(Func<OnLineTipsFormInfo, List<OnlineTips>> getinfofun)
        {
            if (_getonlinetipinfos == null)
            {
                _getonlinetipinfos = getinfofun;
            }
        }

        public static Func<OnLineTipsFormInfo, List<OnlineTips>> GetLineTipInfosDefine()
        {
            return _getonlinetipinfos;
        }

        /// <summary>
        /// 判断界面中是否存在某控件
        /// </summary>
        public static bool FindControl(IDynamicFormView view, string key)
        {
            if (view == null)
            {
                return false;
            }
            // Keys are matched case-insensitively; the view's LayoutInfo and its Appearances must
            // be non-null.
            return view.LayoutInfo.Appearances.Where(x => x.Key.EqualsIgnoreCase(key)).FirstOrDefault() != null;
        }

        public static bool ApprovalIsFromCard(IDynamicFormView view)
        {
            if (view == null)
            {
                return false;
            }
            var key = view.UserParameterKey.GetString();
            // True only for the two card user-parameter keys, compared case-insensitively.
            bool result = key.EqualsIgnoreCase("BOS_ConsoleMyTabWork")
                || key.EqualsIgnoreCase("BOS_Html5SmartAgencyTaskCard");
            return result;
        }
    }
}
