/*
 * Translates desktop form ids into mobile form ids, loads and caches HTML template fragments,
 * refreshes proxy-field views, settles related flex data on bill rows, and opens the mobile
 * workflow chart. Form-id lookups first read the custom F8 configuration through
 * MobileServiceHelper and fall back to the static map built in the static constructor.
 * LoadHtmlFragments keeps two cache entries per fragment: the HTML with its file write time, and a
 * short-lived check timestamp that limits how often the disk is touched. SetFlexObjectId depends
 * on CheckFlexFieldIsNull, which reads a process-wide list of dimension info guarded by a lock.
 */
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.DynamicForm;
using Kingdee.BOS.Web.Mobile;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using System.Security.Cryptography;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Mobile.Web
{
    public class CommonHelper
    {
        /// <summary>
        /// Keys are desktop form ids and values are mobile form ids. It is filled once in the
        /// static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<string, string> _formIdMap = null;
        static CommonHelper()
        {
            // OrdinalIgnoreCase lets a lookup of "bd_material" still find "BD_MATERIAL".
            _formIdMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            //基础资料
            _formIdMap.Add("BOS_ASSISTANTDATA_SELECT", "MOB_F8AssistantData");
            _formIdMap.Add("BD_MATERIAL", "MOB_F8Material");
            _formIdMap.Add("BD_Account", "MOB_F8Account");
            _formIdMap.Add("SEC_User", "MOB_F8User");//人员

            //BOS平台类
            _formIdMap.Add("BOS_FORMGROUP", "MOB_FormGroupSelect");//权限组
            _formIdMap.Add("BOS_FormGroup_Select", "MOB_FormGroup_Select");//权限组            
            _formIdMap.Add("BOS_BatchTips", "MOB_BatchTips");//大消息分列
            //工作流
            _formIdMap.Add("wf_TemplateSelect", "MOB_WFSelectTemplate");//选择流程参与者->选择角色
            _formIdMap.Add("WF_D_PostList", "MOB_WFParticipantPost");//选择岗位
            _formIdMap.Add("wf_workflowSelect", "MOB_WFSelectProcess");//选择流程参与者->选择流程方案
            _formIdMap.Add("WF_SubmitOpinion", "MOB_WFSubmitOpinion");//提交审批意见
        }

        /// <summary>
        /// Uses the default case-sensitive comparer, unlike _formIdMap, so a flex form id must
        /// match exactly.
        /// </summary>
        static Dictionary<string, string> flexsFormId = new Dictionary<string, string>
        {
            {"BD_FLEXSITEMDETAILV", "MOB_FlexMaterial"}
        };

        /// <summary>
        /// Picks the mobile list form in three tiers: configured F8 rows, then the static map, then
        /// "MOB_F8List".
        /// </summary>
        [Obsolete("此方法已过时")] //list使用这个方法
        public static string GetF7ListFormId(Context context, string formId)
        {
            // Single quotes are doubled so formId can sit inside the OQL text. Only rows for this
            // object type whose mobile object type id is not a single blank are kept.
            string strWhereAnd = string.Format("FOBJECTTYPEID = '{0}' AND FMOBILEOBJECTTYPEID <> ' '",
                (formId ?? string.Empty).Replace("'", "''"));

            OQLFilter mobiSetfilter = OQLFilter.CreateHeadEntityFilter(strWhereAnd);

            // 查找该formId对应的手机splutin表单列表标识
            DynamicObjectCollection mobFormIds = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.GetCustF8List(context, mobiSetfilter);


            // Prefers the row whose FISDEFAULT equals "1"; if none is flagged, the first row is
            // used instead.
            DynamicObject mobiSetObj = mobFormIds.FirstOrDefault(dyn =>
            {
                object isdefault = dyn["FISDEFAULT"];
                return isdefault.Equals("1");
            });
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobiSetObj))
            {
                mobiSetObj = mobFormIds.FirstOrDefault();
            }
            // A configured row is used only when its FMOBILEOBJECTTYPEID is non-empty; otherwise
            // the lookup falls through to the static map.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobiSetObj) &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobiSetObj["FMOBILEOBJECTTYPEID"]))
            {
                return mobiSetObj["FMOBILEOBJECTTYPEID"].ToString();
            }

            // Example: "BD_MATERIAL" with no configured rows returns "MOB_F8Material", while an
            // unmapped id such as "XYZ" returns "MOB_F8List".
            string mobFormId;
            if (_formIdMap.TryGetValue(formId, out mobFormId))
            {
                return mobFormId;
            }

            return  "MOB_F8List";
        }


        /// <summary>
        /// Consults only the static map, with no configuration lookup, and returns an empty string
        /// when the id is not mapped.
        /// </summary>
        [Obsolete("此方法已过时")]
        public static String GetReferenceMobileFormId(Context context, String formId)
        {
            string mobFormId;
            if (_formIdMap.TryGetValue(formId, out mobFormId))
            {
                return mobFormId;
            }
            return string.Empty;
        }

        [Obsolete("此方法已过时，请使用 MobileServiceHelper 类中的ParseToMobileParameter方法")]
        public static DynamicFormShowParameter ParseToMobileParameter(DynamicFormShowParameter param)
        {
            // Forwards to MobileServiceHelper and passes null where a Context would go.
            return Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.ParseToMobileParameter(null, param);
        }

        /// <summary>
        /// 表单时间统计扩展用，PC移动界面切换时参数不需要解析
        /// </summary>        
        /// <param name="param"></param>
        /// <returns></returns>
        internal static bool IsParseToMobileParameter(DynamicFormShowParameter param)
        {
            // Parameters that are already mobile show parameters need no conversion, so these
            // three types give false and every other type gives true.
            if (param is MobileBillShowParameter
                    || param is MobileShowParameter
                    || param is MobileListShowParameter
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 加载页面片段
        /// </summary>
        /// <param name="path">片段路径</param>
        /// <param name="encoding">编码类型</param>
        /// <param name="area">缓存区域</param>
        /// <param name="region">缓存对象区域标识</param>
        /// <returns>返回结束</returns>
        public static string LoadHtmlFragments(string path, Encoding encoding, string area, string region)
        {
            //空的就直接返回了
            string result = null;
            // Server.MapPath needs a live request, so with no HttpContext, or a blank path, the
            // method returns null without touching the cache.
            if (HttpContext.Current == null || string.IsNullOrWhiteSpace(path))
            {
                return result;
            }

            //判断参数的合法性
            Regex regex = new Regex("\\.htm[l]?$", RegexOptions.IgnoreCase);
            bool flag = regex.IsMatch(path);
            if (!flag)
            {
                return result;
            }

            // Both cache keys combine region and path, so the same path under different regions is
            // cached separately.
            string cacheName = string.Format("{0}_LoadHtmlFragments_{1}", region, path);
            string timeCacheName = string.Format("{0}_LoadHtmlFragments_{1}_cacheTime", region, path);
            string lastTimeName = "lastTime";
            string cacheHtmlKey = "html";

            DateTime currentTime = DateTime.Now;
            DateTime cacheTime = DateTime.MinValue;
            DateTime lastWriteTime = DateTime.MinValue;
            string filePath = GetTemplateFilePath(path);
            // The check timestamp expires after 30 seconds, while the HTML entry lives 30 minutes.
            TimeSpan timeSpanToSaveLastModifyTime = new TimeSpan(0, 0, 30);
            TimeSpan timeSpanToCacheString = new TimeSpan(0, 30, 0);
            //从缓存中取
            var cacheInfo = CacheUtil.GetCache(area, region, cacheName) as JSONObject;
            if (cacheInfo != null)
            {
                bool pathFlag = true;
                // 30秒检查一次就可以了，优化性能
                object cacheTimeObj = CacheUtil.GetCache(area, region, timeCacheName);
                if (cacheTimeObj != null && cacheTimeObj is DateTime)
                {
                    cacheTime = (DateTime)cacheTimeObj;
                }
                // The cast assumes the entry was written by this method, which always stores a
                // DateTime under "lastTime".
                lastWriteTime = (DateTime)cacheInfo[lastTimeName];

                //与当前时间比较
                double totalMinutes = (currentTime - cacheTime).TotalMinutes;
                // When the check timestamp has expired, cacheTime stays DateTime.MinValue, so the
                // difference is huge and the file's write time is compared again.
                if (totalMinutes > 1)
                {
                    // A deleted file makes the method return null even though HTML is still
                    // cached.
                    if (!File.Exists(filePath))
                    {
                        return result;
                    }
                    lastWriteTime = File.GetLastWriteTime(filePath);
                    // 文件没有被修改过
                    pathFlag = lastWriteTime == (DateTime)cacheInfo[lastTimeName];
                    // Records when the disk was last checked, so later calls inside the window
                    // trust the cached HTML.
                    CacheUtil.SetCache(area, region, timeCacheName, currentTime, timeSpanToSaveLastModifyTime);
                }
                if (pathFlag)
                {
                    result = cacheInfo.GetString(cacheHtmlKey);
                }
            }

            //库存中没有
            if (result == null)
            {
                // Reached on a cache miss or after a detected file change; a missing file yields
                // null.
                if (!File.Exists(filePath))
                {
                    return result;
                }
                // The whole file is read with the caller's encoding, and both streams are closed
                // before the write time is taken.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (StreamReader sr = new StreamReader(fs, encoding))
                    result = sr.ReadToEnd();
                //文件最后修改时间
                lastWriteTime = File.GetLastWriteTime(filePath);
                //存入
                JSONObject cacheObj = new JSONObject();
                cacheObj[cacheHtmlKey] = result;
                cacheObj[lastTimeName] = lastWriteTime;
                // Stores the HTML with its write time and restarts the check window, so the next
                // call within that window skips the disk.
                CacheUtil.SetCache(area, region, cacheName, cacheObj, timeSpanToCacheString);
                CacheUtil.SetCache(area, region, timeCacheName, currentTime, timeSpanToSaveLastModifyTime);
            }
            //最终页面标签
            return result;
        }

        /// <summary>
        /// 获取单据模版的路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static string GetTemplateFilePath(string path)
        {
            // Tries the path exactly as given first.
            string filePath = HttpContext.Current.Server.MapPath(path);
            if (File.Exists(filePath))
            {
                return filePath;
            }
            //路径为"./;并且模板未发现时自动拼接mobile目录
            if (path.IndexOf("./", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return filePath;
            }
            // Replace rewrites every "./" in the string, for example "./tpl/a.html" becomes
            // "../mobile/tpl/a.html".
            path = path.Replace("./", "../mobile/");
            filePath = HttpContext.Current.Server.MapPath(path);
            return filePath;
        }

        /// <summary>
        /// 强制更新一对多代理字段界面
        /// </summary>
        /// <param name="mobileView"></param>
        /// <param name="dicProxyMap"></param>
        public static void UpdateAllProxyFieldView(MobileView mobileView, Dictionary<string, MobileProxyField> dicProxyMap, string skipKey = null)
        {
            // Does nothing when there is no view or the map is null or empty.
            if (mobileView == null || dicProxyMap == null || dicProxyMap.Values.Count < 1)
            {
                return;
            }
            // Tracks entry entities already refreshed, so an entry holding several proxy fields is
            // redrawn once, while non-entry fields are redrawn one by one by field key.
            Dictionary<string, bool> checkEnity = new Dictionary<string, bool>();
            bool IsNotNullSkipKey = !ObjectUtils.IsNullOrEmpty(skipKey);
            foreach (string key in dicProxyMap.Keys)
            {
                MobileProxyField proxyField = dicProxyMap[key];
                // skipKey is matched case-sensitively against the map key, not against the field's
                // own key.
                if (IsNotNullSkipKey && key.Equals(skipKey))
                {
                    continue;
                }
                if (proxyField.Entity is EntryEntity)
                {
                    if (proxyField.Entity != null
                        && proxyField.Entity.Key != null
                        && !checkEnity.ContainsKey(proxyField.Entity.Key)
                        )
                    {
                        mobileView.UpdateView(proxyField.Entity.Key);
                        checkEnity[proxyField.Entity.Key] = true;
                    }
                }
                else
                {
                    mobileView.UpdateView(proxyField.Key);
                }
            }
            checkEnity.Clear();
        }

        /// <summary>
        /// 返回移动端动态表单的 FormId
        /// </summary>
        /// <param name="flexFormId"></param>
        /// <returns></returns>
        public static string GetFlexFormId(string flexFormId)
        {
            // Any id other than "BD_FLEXSITEMDETAILV" falls back to "MOB_FlexBase".
            string mobileFlexFormId = "MOB_FlexBase";
            if (flexsFormId.ContainsKey(flexFormId))
                mobileFlexFormId = flexsFormId[flexFormId];

            return mobileFlexFormId;
        }

        /// <summary>
        /// 保存相关核算维度字段的数据到生成的动态表单
        /// </summary>
        /// <param name="context"></param>
        /// <param name="billBusinessInfo"></param>
        /// <param name="flexField"></param>
        /// <param name="rowObj"></param>
        /// <param name="bdObj"></param>
        public static void SetFlexObjectId(Context context, BusinessInfo billBusinessInfo, RelatedFlexGroupField flexField, DynamicObject rowObj, DynamicObject bdObj)
        {
            // Reads the flex object stored on this row for the field.
            DynamicObject flexObj = flexField.DynamicProperty.GetValue(rowObj) as DynamicObject;
            bool clearFlexField = CheckFlexFieldIsNull(context, billBusinessInfo, flexField, bdObj, flexObj);

            // When every dimension is empty, the flex object's Id, the row's flex value and its
            // ref id are all cleared, so the row carries no flex data.
            if (clearFlexField)
            {
                if (flexObj != null) flexObj["Id"] = null;
                flexField.DynamicProperty.SetValue(rowObj, null);
                flexField.RefIDDynamicProperty.SetValue(rowObj, null);
                return;
            }
            long flexdata_Id = 0;

            #region 获取相关核算维度字段的实际值id。
            // The service result chooses the branch: a negative value leaves the row as it is, a
            // positive value is an existing id, and zero leads to saving a new record.
            flexdata_Id = FlexServiceHelper.GetFlexDataId(context, flexObj, flexField.RelatedBDFlexItemLinkField);
            #endregion
            if (flexdata_Id < 0)
                return;
            if (flexdata_Id > 0)
            {
                // Writes the found id to both the flex object and the row's ref-id property, so
                // the two stay in step.
                flexObj["Id"] = flexdata_Id;
                flexField.RefIDDynamicProperty.SetValue(rowObj, flexdata_Id);
                return;
            }

            //创建数据，放到表体的相关核算维度字段上
            DynamicObject newSaveData = OrmUtils.Clone(flexObj, false, true) as DynamicObject;
            DynamicObject savedObj = BusinessDataServiceHelper.Save(context, newSaveData);
            flexObj[0] = savedObj[0];
            flexField.RefIDDynamicProperty.SetValue(rowObj, savedObj[0]);
        }
        /// <summary>
        /// 保存可用相关核算纬度信息类
        /// </summary>
        class UseFlexItemInfo
        {
            /// <summary>
            /// FlexGroupFieldKey and ControlBaseDataId together identify one cached entry; the
            /// other properties are the values cached for it.
            /// </summary>
            public string FlexGroupFieldKey { get; set; }

            public string ControlBaseDataId { get; set; }
            /// <summary>
            /// 判断指定相关核算纬度信息类是否指定的相关核算纬度
            /// </summary>
            /// <param name="flexGroupFieldKey">相关核算纬度字段</param>
            /// <param name="controlBaseDataId">控制基础资料</param>
            /// <returns></returns>
            public bool IsThisFlexGroup(string flexGroupFieldKey, string controlBaseDataId)
            {
                //当两个字段的扩展项一样，并且控制基础资料一样时就认为是同一组相关核算维度
                string thisFlexGroup = JoinKeyAndId(flexGroupFieldKey, controlBaseDataId);
                // Both pairs are joined as "key,id" and compared case-insensitively, so
                // ("FFlex","100") matches ("fflex","100").
                string otherFlexGroup = JoinKeyAndId(this.FlexGroupFieldKey, this.ControlBaseDataId);
                return string.Equals(thisFlexGroup, otherFlexGroup, StringComparison.OrdinalIgnoreCase);
            }

            private string JoinKeyAndId(string flexGroupFieldKey, string controlBaseDataId)
            {
                string flexIdentityKey = string.Format("{0},{1}", flexGroupFieldKey, controlBaseDataId);
                return flexIdentityKey;
            }

            public List<DynamicObject> FlexList { get; set; }
            public int FlexItemId { get; set; }
            public int FlexItemMasterId { get; set; }
        }

        /// <summary>
        /// Process-wide cache shared by all requests. Every access locks the list itself, and
        /// nothing in this class removes entries.
        /// </summary>
        static List<UseFlexItemInfo> _cacheUseFlexItemInfoList = new List<UseFlexItemInfo>();

        /// <summary>
        /// 检测相关核算维度里的相关核算纬度值是否是零
        /// </summary>
        /// <param name="context"></param>
        /// <param name="billBusinessInfo"></param>
        /// <param name="flexField"></param>
        /// <param name="bdObj"></param>
        /// <param name="flexObj"></param>
        /// <returns></returns>
        private static bool CheckFlexFieldIsNull(Context context, BusinessInfo billBusinessInfo, RelatedFlexGroupField flexField, DynamicObject bdObj, DynamicObject flexObj)
        {
            // isNull starts true and is ANDed with each dimension's result, so one dimension
            // holding a value makes the whole answer false.
            bool isNull = true;
            bool thisIsNull = false;
            int flexItemId;
            int flexItemMasterId;
            /*
             * 当控制基础资料没有选择时flexList会是null
             * 控制基础资料改变时需要重新加载可用的相关核算维度信息控件列表
             * 如果控制基础资料值没有变则使用缓存的相关核算信息
             */
            List<DynamicObject> flexList = GetInUseFlexItemInfo(context, billBusinessInfo, flexField, bdObj, out flexItemId, out flexItemMasterId);
            // No in-use dimensions, or no flex object on the row, counts as empty, which makes the
            // caller clear the field.
            if (flexList == null || flexList.Count == 0)
            {
                return isNull;
            }
            if (flexObj == null)
            {
                return isNull;
            }
            foreach (DynamicObject propObj in flexList)
            {
                // The property name is FFlexNumber without its first character.
                string fieldName = propObj["FFlexNumber"].ToString().Substring(1);
                thisIsNull = false;
                // A blank name is skipped and leaves isNull unchanged.
                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    // A dimension the flex object's type lacks counts as empty.
                    if (!flexObj.DynamicObjectType.Properties.ContainsKey(fieldName))
                    {
                        thisIsNull = true;
                        isNull &= thisIsNull;
                        continue;
                    }
                    string fieldName_Id = "";
                    // Value types 0 and 3 are read from the "_Id" property and count as empty when
                    // it is null, "" or 0. Type 1 counts as empty only for null or "".
                    if (Convert.ToInt32(propObj["FValueType"]) == 0 || Convert.ToInt32(propObj["FValueType"]) == 3) //基础资料、关联基础资料
                    {
                        fieldName_Id = fieldName + "_Id";
                        if (flexObj[fieldName_Id] == null
                            || flexObj[fieldName_Id].ToString() == ""
                            || Convert.ToInt32(flexObj[fieldName_Id]) == 0
                            )
                        {
                            thisIsNull = true;
                        }
                    }
                    else if (Convert.ToInt32(propObj["FValueType"]) == 1)    //自定义基础资料
                    {
                        fieldName_Id = fieldName + "_Id";
                        if (flexObj[fieldName_Id] == null
                            || flexObj[fieldName_Id].ToString() == ""
                            )
                        {
                            thisIsNull = true;
                        }
                    }
                    else    //常规类型
                    {
                        fieldName_Id = fieldName;
                        // For other value types, FCustomDataType decides: 1 and 5 count as empty
                        // when null or 0, 2, 3 and 6 when null or "", 4 only when null, and any
                        // other type always counts as empty.
                        string type = propObj["FCustomDataType"].ToString();
                        if (type == "1" || type == "5")        //整数（1） //单据编码（5）
                        {
                            if (flexObj[fieldName_Id] == null || Convert.ToInt32(flexObj[fieldName_Id]) == 0)
                            {
                                thisIsNull = true;
                            }
                        }
                        else if (type == "2" || type == "3" || type == "6")      //金额（2）数量（3） 文本（6）
                        {
                            if (flexObj[fieldName_Id] == null || flexObj[fieldName_Id].ToString() == "")
                            {
                                thisIsNull = true;
                            }
                        }
                        else if (type == "4")   //日期,不要求 不为null 以为日期字段 可以为null
                        {
                            if (flexObj[fieldName_Id] == null)
                            {
                                thisIsNull = true;
                            }
                        }
                        else
                        {
                            thisIsNull = true;
                        }
                    }
                    //只要有一个核算纬度有值就要校验，表示是否都为空
                    isNull &= thisIsNull;
                }
            }
            return isNull;
        }
        /// <summary>
        /// 获取可用核算维度控件信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="billBusinessInfo"></param>
        /// <param name="flexField"></param>
        /// <param name="bdObj"></param>
        /// <param name="flexItemId"></param>
        /// <param name="flexItemMasterId"></param>
        /// <returns></returns>
        private static List<DynamicObject> GetInUseFlexItemInfo(Context context, BusinessInfo billBusinessInfo, RelatedFlexGroupField flexField, DynamicObject bdObj, out int flexItemId, out int flexItemMasterId)
        {
            UseFlexItemInfo findInfo;
            // The lookup runs under the lock, but the controller call below does not. Two threads
            // that both miss can each add an entry, and later lookups return the earliest.
            lock (_cacheUseFlexItemInfoList)
            {
                // The control base data's first property value, turned into a string, is the
                // second half of the cache key.
                findInfo = _cacheUseFlexItemInfoList.FirstOrDefault(p => p.IsThisFlexGroup(flexField.Key, Convert.ToString(bdObj[0])));
            }
            if (findInfo == null)
            {
                // The dimension list comes from the controller of the base data field named by
                // RelatedBaseDataFlexGroupField.
                BaseDataField flexBaseDataField = billBusinessInfo.GetField(flexField.RelatedBaseDataFlexGroupField) as BaseDataField;
                List<DynamicObject> flexList = flexBaseDataField.Controller.GetInUseFlexItemInfo(context, billBusinessInfo, flexField, bdObj, "", out flexItemId, out flexItemMasterId);

                findInfo = new UseFlexItemInfo
                {
                    FlexGroupFieldKey = flexField.Key,
                    ControlBaseDataId = Convert.ToString(bdObj[0]),
                    FlexItemId = flexItemId,
                    FlexItemMasterId = flexItemMasterId,
                    FlexList = flexList,
                };
                lock (_cacheUseFlexItemInfoList)
                {
                    _cacheUseFlexItemInfoList.Add(findInfo);
                }
            }
            // On a cache hit both out values come from the cached entry, so the controller is
            // called only once per key.
            flexItemId = findInfo.FlexItemId;
            flexItemMasterId = findInfo.FlexItemMasterId;
            return findInfo.FlexList;
        }


        /// <summary>
        /// 创建表单前做一些通用的事情
        /// </summary>
        /// <param name="view">视图view</param>
        public static void OnCreateModelData(AbstractDynamicWebFormView view)
        {
            //执行授权策略-APP允许在非无线章鱼版浏览器访问
            LicenseStrategyControl.CheckMobileLicenseStrategy(view);
        }

        /// <summary>
        /// 手机工作流表单公共方法，跳转手机工作流流程图
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billFormId"></param>
        /// <param name="billId"></param>
        /// <param name="instId">指定打开哪个流程实例（空：按单据查当前流程实例）</param>
        /// <returns></returns>
        public static bool ShowWFChart(IDynamicFormView view, string billFormId, string billId, string instId = null)
        {
            string[] procIdArr;
            // An explicit instId wins; otherwise the current process instance is looked up from
            // the bill.
            string wfInstId = !string.IsNullOrWhiteSpace(instId) ? instId : WorkflowChartServiceHelper.GetCurrentProcInstIdByBill(view.Context, billFormId, billId, out procIdArr);
            // With no instance found, the user sees an error message, no form opens, and the
            // method returns false.
            if (string.IsNullOrWhiteSpace(wfInstId))
            {
                var tip = ResManager.LoadKDString("未找到单据对应的流程实例，无流程图可供查看！", "00215432030033444", SubSystemType.MOB);
                view.ShowErrMessage(tip);
                return false;
            }

            // Opens MOB_WFChart with the bill form id, the bill id and the instance id, the last
            // under "__WFINSTID".
            MobileShowParameter _parameter = new MobileShowParameter();
            _parameter.FormId = "MOB_WFChart";
            _parameter.CustomParams.Add("billformId", billFormId);
            _parameter.CustomParams.Add("billId", billId);
            _parameter.CustomParams.Add("__WFINSTID", wfInstId);
            view.ShowForm(_parameter);
            return true;
        }
    }
}
