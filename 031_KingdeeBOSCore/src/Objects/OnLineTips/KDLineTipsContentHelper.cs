/*
 * Sorts online tip records into placement groups and turns them into JSON for the client. A set of
 * predicates classifies one tip by its tip type code, main-menu-bar flag, entity, field id and
 * entry-bar id. Each Get method filters a shared list with one predicate and, when asked, strips
 * the matches from the caller's list through the ref argument, so later calls see only what is
 * left. The Convert methods then serialize a tip or a list of tips, each reusing
 * ConvertToClientPro for the common text, id, type, url and title properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity.OnLineTips;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects.OnLineTips
{
    public class KDLineTipsContentHelper
    {
        /// <summary>
        /// 是否表头字段提示
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsHeadField(OnlineTips info)
        {
            if (info == null)
            {
                return false;
            }
            // Requires tip type "4" and a non-blank field id; a null, empty or whitespace field id
            // fails the test even with the right type.
            if (info.FTIPTYPE == "4" && !info.FFIELDID.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是单据体工具栏按钮提示
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsEntryBar(OnlineTips info)
        {
            if (info == null)
            {
                return false;
            }
            // Needs both a non-blank entity and a non-blank entry-bar id; the tip type is not
            // checked, so a tip that also carries a field id passes IsEntryField too.
            if (!info.FTIPTYPEENTITY.IsNullOrEmptyOrWhiteSpace() && !info.FENTRYBARID.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是单据体字段名称提示
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsEntryField(OnlineTips info)
        {
            if (info == null)
            {
                return false;
            }
            // Same entity test as IsEntryBar but keyed on the field id, so a tip with entity,
            // field id and entry-bar id satisfies both predicates.
            if (!info.FTIPTYPEENTITY.IsNullOrEmptyOrWhiteSpace() && !info.FFIELDID.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否主菜单栏中的主工具栏中提示
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsMainViewBar(OnlineTips info)
        {
            if (info == null)
            {
                return false;
            }
            // Tip type "2", main-menu-bar flag "1" and a field id are all required; these are
            // exact string matches, so a null or " 1" flag fails.
            if (info.FTIPTYPE == "2" && info.FISMAINMENUBARITEM == "1" && !info.FFIELDID.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否列表视图的主工具栏中提示
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsListViewMainBar(OnlineTips info)
        {
            if (info == null)
            {
                return false;
            }
            // Differs from IsMainViewBar only in requiring tip type "1".
            if (info.FTIPTYPE == "1" && info.FISMAINMENUBARITEM == "1" && !info.FFIELDID.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取表头字段提示
        /// </summary>
        /// <param name="isexcpet"></param>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static List<OnlineTips> GetHeadFieldLineTips(bool isexcpet, ref List<OnlineTips> tips)
        {
            // Null or empty input returns null, while input with no matches returns an empty list,
            // so callers must handle both.
            if (tips == null || tips.Count == 0)
            {
                return null;
            }
            List<OnlineTips> rtn = tips.Where(x => IsHeadField(x)).ToList();
            // When excluding, the caller's variable is replaced by a new list and the original
            // list object is left unchanged; Except also yields distinct elements, so duplicates
            // among the remaining tips collapse to one.
            if (isexcpet)
            {
                tips = tips.Except(rtn).ToList();
            }
            return rtn;
        }

        /// <summary>
        /// 获取单据体工具栏按钮提示
        /// </summary>
        /// <param name="isexcpet"></param>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static Dictionary<string, List<OnlineTips>> GetEntryBarLineTips(bool isexcpet, ref List<OnlineTips> tips)
        {
            if (tips == null || tips.Count == 0)
            {
                return null;
            }
            // Calling this with exclusion before GetEntryFieldTips keeps tips that have both ids
            // out of the field result; with entity tips A (bar id), B (field id) and C (both),
            // this returns A and C and leaves only B for the field lookup.
            List<OnlineTips> rtn = tips.Where(x => IsEntryBar(x)).ToList();
            if (isexcpet)
            {
                tips = tips.Except(rtn).ToList();
            }
            // Unlike the head and main-bar getters, no matches yields null rather than an empty
            // collection.
            if (rtn.Count > 0)
            {
                // Groups by entity; no key can be null here because IsEntryBar rejected blank
                // entities, so ToDictionary will not fail on a null key.
                return rtn.GroupBy(x => x.FTIPTYPEENTITY).ToDictionary(c => c.Key, c => c.ToList());
            }
            return null;
        }

        /// <summary>
        /// 获取单据体字段名称提示
        /// </summary>
        /// <param name="isexcpet"></param>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static Dictionary<string, List<OnlineTips>> GetEntryFieldTips(bool isexcpet, ref List<OnlineTips> tips)
        {
            if (tips == null || tips.Count == 0)
            {
                return null;
            }
            List<OnlineTips> rtn = tips.Where(x => IsEntryField(x)).ToList();
            if (isexcpet)
            {
                tips = tips.Except(rtn).ToList();
            }
            if (rtn.Count > 0)
            {
                // Grouped by entity like the entry-bar tips, giving one list of field tips per
                // entity key.
                return rtn.GroupBy(x => x.FTIPTYPEENTITY).ToDictionary(c => c.Key, c => c.ToList());
            }
            return null;
        }

        /// <summary>
        /// 获取主菜单栏中的主工具栏中提示
        /// </summary>
        /// <param name="isexcpet"></param>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static List<OnlineTips> GetMainBarTips(bool isexcpet, ref List<OnlineTips> tips)
        {
            if (tips == null || tips.Count == 0)
            {
                return null;
            }
            // A tip matched here that also has an entity satisfies IsEntryField as well, so with
            // exclusion the call order decides which group receives it.
            List<OnlineTips> rtn = tips.Where(x => IsMainViewBar(x)).ToList();
            if (isexcpet)
            {
                tips = tips.Except(rtn).ToList();
            }
            return rtn;
        }

        /// <summary>
        /// 获取列表视图的主工具栏中提示
        /// </summary>
        /// <param name="isexcpet"></param>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static List<OnlineTips> GetListMainBarTips(bool isexcpet, ref List<OnlineTips> tips)
        {
            if (tips == null || tips.Count == 0)
            {
                return null;
            }
            List<OnlineTips> rtn = tips.Where(x => IsListViewMainBar(x)).ToList();
            if (isexcpet)
            {
                tips = tips.Except(rtn).ToList();
            }
            return rtn;
        }

        /// <summary>
        /// 转换为客户端可用的提示数据
        /// </summary>
        /// <param name="tip"></param>
        /// <returns></returns>
        public static JSONObject ConvertToClientPro(OnlineTips tip)
        {
            // Expects a non-null tip, since every property is read directly and a null tip throws.
            JSONObject rtn = new JSONObject();
            rtn["text"] = tip.FTEXT;
            rtn["id"] = tip.TIPFENTRYID;
            rtn["tiptype"] = tip.FTIPTYPE;
            rtn["url"] = tip.FURL;
            // A blank title falls back to a localized resource string; a present title is trimmed
            // before it is sent.
            rtn["title"] = tip.FTITLE.IsNullOrEmptyOrWhiteSpace() ? ResManager.LoadKDString("查看详情", "00215199000007323", SubSystemType.BOS) : tip.FTITLE.Trim();
            return rtn;
        }

        /// <summary>
        /// 转换为单据体栏位所使用的客户端可用数据
        /// </summary>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static JSONArray ConvertToEntryClientPro(List<OnlineTips> tips)
        {
            // Null and empty input return an empty array instead of null, so the result can be
            // sent as is.
            if (tips != null && tips.Count > 0)
            {
                JSONArray rtn = new JSONArray();
                foreach (OnlineTips tip in tips)
                {
                    JSONObject item = KDLineTipsContentHelper.ConvertToClientPro(tip);
                    // Entry tips carry their field id as key on the same object as the tip
                    // properties.
                    item["key"] = tip.FFIELDID;
                    rtn.Add(item);
                }
                return rtn;
            }
            return new JSONArray();
        }

        /// <summary>
        /// 转换为主菜单栏工具栏所使用的客户端可用数据
        /// </summary>
        /// <param name="tips"></param>
        /// <returns></returns>
        public static JSONArray ConvertToMainBarClientPro(List<OnlineTips> tips)
        {
            if (tips != null && tips.Count > 0)
            {
                JSONArray rtn = new JSONArray();
                foreach (OnlineTips tip in tips)
                {
                    // Each element wraps the tip properties under tipscontent next to a separate
                    // key, unlike the flat entry format.
                    JSONObject item = new JSONObject();
                    JSONObject content = KDLineTipsContentHelper.ConvertToClientPro(tip);
                    // The key prefers the entry-bar id: a tip with entity E, bar id B and field id
                    // F gets key B, while one without an entity gets F.
                    if (KDLineTipsContentHelper.IsEntryBar(tip))
                    {
                        item["key"] = tip.FENTRYBARID;
                    }
                    else
                    {
                        item["key"] = tip.FFIELDID;
                    }
                    item["tipscontent"] = content;
                    rtn.Add(item);
                }
                return rtn;
            }
            return new JSONArray();
        }
    }
}
