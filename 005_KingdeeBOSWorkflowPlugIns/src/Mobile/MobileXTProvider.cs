/*
 * Gives workflow plug-ins access to mobile collaboration services such as person info, avatar
 * images, the service host and bill URLs. The constructor loads the BOS_XunTongConfig system
 * parameter, reads the enterprise id FEID, derives a key file path from it and creates an
 * OpenAccessHelper. The obsolete GetPerson(type, array) goes through that helper, while the
 * user-id based lookups call VelvaLiaAccessServiceHelper with the stored context. Every public
 * method swallows exceptions and returns a default value instead, so callers cannot tell a failure
 * apart from an empty answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.VelvaLia;
using Kingdee.BOS.Util;
using Kingdee.XT.Open;
using Kingdee.XT.Open.Result;
using Kingdee.BOS.Business.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 这个类的目标：获取云知加提供的接口 实例化 credental
    /// </summary>
    public class MobileXTProvider
    {
        private readonly Context _context;
        private readonly DynamicObject _xunTongConfig;
        private readonly string _eid;
        private readonly string _privateKeyPath;
        private readonly OpenAccessHelper _accessHelper;

        /// <summary>
        /// Without the config or FEID, _eid and _privateKeyPath stay null, yet the helper is still
        /// built with them; an exception anywhere leaves the remaining fields null, so AccessHelper
        /// can be null.
        /// </summary>
        public MobileXTProvider(Context context)
        {
            this._context = context;
            try
            {
                // 企业id从bos库加载
                this._xunTongConfig = SystemParameterServiceHelper.Load(this._context, 0, 0, "BOS_XunTongConfig");
                if (this._xunTongConfig != null && this._xunTongConfig.Contains("FEID"))
                {
                    this._eid = this._xunTongConfig["FEID"].ToString();
                    // The key file is named after the enterprise id: FEID "abc" resolves to the
                    // physical path of App_Data/abc.key.
                    this._privateKeyPath = PathUtils.GetPhysicalPath("App_Data", string.Format("{0}.key", this._eid));
                }
                this._accessHelper = new OpenAccessHelper(this._eid, this._privateKeyPath, KDConfiguration.Current.VelvaLiaPathUrl);
            }
            catch (Exception)
            {

            }
        }
        public DynamicObject XunTongConfig
        {
            get { return this._xunTongConfig; }
        }
        public string Eid { get { return this._eid; } }
        public string PrivateKeyPath { get { return this._privateKeyPath; } }
        public OpenAccessHelper AccessHelper { get { return this._accessHelper; } }

        /// <summary>
        /// 获得人员头像信息
        /// </summary>
        [Obsolete("replace with GetPerson(List<int> userIds)", false)]
        public List<PersonInfo> GetPerson(int type, string[] array)
        {
            List<PersonInfo> persons = new List<PersonInfo>();
            try
            {
                // The helper is null when constructor setup threw, so this returns an empty list
                // rather than failing.
                if (this._accessHelper == null)
                {
                    return persons;
                }
                PersonResult person = this._accessHelper.GetPerson(type, array);
                // A null result and a result with null data both give the empty list.
                if (person == null || person.data == null)
                {
                    return persons;
                }
                persons = person.data;
            }
            catch (Exception)
            {

            }
            return persons;
        }

        /// <summary>
        /// 迁移后，获取人员信息
        /// </summary>
        public List<XTPersonInfo> GetPerson(List<int> userIds)
        {
            List<XTPersonInfo> persons = new List<XTPersonInfo>();
            try
            {
                // If the service throws, the empty list created above is returned.
                persons = VelvaLiaAccessServiceHelper.GetPersonInfo(this._context, userIds);
            }
            catch (Exception) { }
            return persons;
        }

        /// <summary>
        /// 获取移动互联的域名
        /// </summary>
        public string GetServiceHost()
        {
            string host = string.Empty;
            try
            {
                // On failure this stays string.Empty; callers join it with the path returned by
                // GetBillUrl.
                host = MobileBusinessPlugInHelper.GetServiceHost(this._context);
            }
            catch (Exception) { }
            return host;
        }

        public string GetBase64Img(string path)
        {
            string img = string.Empty;
            try
            {
                // This uses the HttpContext of the current web request, and any exception yields
                // an empty string.
                img = ImageUtil.GetBase64Img(System.Web.HttpContext.Current, path);
            }
            catch (Exception) { }
            return img;
        }

        /// <summary>
        /// 调用流程单据的显示界面，请提供单据的表单唯一标识，如果是工作流任务，请提供任务的标识信息，如果还有动态连接的参数也请提供；
        /// 返回值为不带域名的路径，如果需要域名请调用“GetServiceHost”，前后一起合并处理
        /// </summary>
        public string GetBillUrl(string formId, string assignId, string custparam, string appId = "10681")
        {
            string url = string.Empty;
            try
            {
                // The result is a path without the host, or string.Empty when the helper throws.
                url = MobileBusinessPlugInHelper.GetBillUrl(this._context, formId, assignId, custparam, appId);
            }
            catch (Exception) { }
            return url;
        }

        /// <summary>
        /// 批量获取云之家头像的base64格式
        /// </summary>
        public JSONObject GetPersonImgByUserIds(List<int> userIds)
        {
            var users = new JSONObject();
            try
            {
                // A null or empty list returns an empty object without calling the service.
                if (userIds == null || userIds.Count < 1)
                {
                    return users;
                }
                // Duplicates are removed first, so [3, 3, 5] becomes [3, 5], and no user
                // dictionary is passed on.
                userIds = userIds.Distinct().ToList();
                users = this.GetPersonImgsByUserIds(userIds, null);
            }
            catch (Exception)
            {
            }
            return users;
        }

        [Obsolete("replace with GetPersonImgsByUserIds(List<int> userIds, IDictionary<int, DynamicObject> userDict)", false)]
        public JSONObject GetPersonImgByUserIds(List<int> userIds, IDictionary<int, DynamicObject> userDict)
        {
            // Forwards the arguments unchanged to GetPersonImgsByUserIds.
            return this.GetPersonImgsByUserIds(userIds, userDict);
        }

        public JSONObject GetPersonImgsByUserIds(List<int> userIds, IDictionary<int, DynamicObject> userDict)
        {
            var users = new JSONObject();
            try
            {
                // Unlike the single-argument overload, this does no null check or de-duplication;
                // an exception leaves the empty object.
                users = VelvaLiaAccessServiceHelper.GetPersonImgsByUserIds(this._context, userIds, userDict);
            }
            catch (Exception)
            {
            }
            return users;
        }

    }
}
