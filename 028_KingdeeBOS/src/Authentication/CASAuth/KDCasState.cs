/*
 * Carries the state of one CAS sign-in or sign-out round trip, serialized as XML with root
 * KDCasState and one named element per property. NewInstance and the constructor both set the same
 * defaults, so an empty state always has non-null strings apart from FormArgs. Because
 * XmlSerializer builds the object with the parameterless constructor before reading elements, any
 * element missing from the XML keeps its default. For example, a state without reqIsoKey reads
 * back as "kdcrisoid".
 */
using System;
using System.Xml.Serialization;

namespace Kingdee.BOS.Authentication.CasAuth
{
    /// <summary>
    /// cas认证状态
    /// </summary>
    [Serializable]
    [XmlRoot("KDCasState")]
    public class KDCasState
    {
        /// <summary>
        /// 返回一个全新的实例
        /// </summary>
        /// <returns></returns>
        public static KDCasState NewInstance()
        {
            // The initializer assigns the same values the constructor has already set, so the
            // result equals a plain new KDCasState().
            var result= new KDCasState()
            {
                OriginUrl=string.Empty,
                Ticket=string.Empty,
                ReqIsoKey="kdcrisoid",
                Message=string.Empty,
                IsSuccess=false,
                PageName="index.aspx",
                SignedData="{}",
                SPUrl=string.Empty,
                SsoSchema="Cas20",
                SubApp=string.Empty,
                UserName="new instance init",
                DBID=string.Empty,
                DBName=string.Empty,
                Tenant=string.Empty,
                LCID=2052,
                EntryRole=string.Empty,
                FormId=string.Empty,
                FormType=string.Empty,
                PKId=string.Empty,
                OtherArgs=string.Empty,
                DynaCasParam=string.Empty,
                UserToken=string.Empty,
                AspNetSessionId=string.Empty,
                CreateDate=DateTime.Now,
                LogoutDate=DateTime.Now
            };
            return result;
        }
        /// <summary>
        /// FormArgs and IsLogout are not assigned here: FormArgs stays null and IsLogout stays
        /// false.
        /// </summary>
        public KDCasState()
        {
            OriginUrl = string.Empty;
            Ticket = string.Empty;
            // "kdcrisoid" is the default action key, so a state that does not say otherwise asks
            // for redirect with sign-in.
            ReqIsoKey = "kdcrisoid";
            Message = string.Empty;
            IsSuccess = false;
            PageName = "index.aspx";
            // "{}" is an empty JSON object, so code parsing SignedData gets an empty name-value
            // set rather than an empty string.
            SignedData = "{}";
            SPUrl = string.Empty;
            // The default protocol is CAS 2.0.
            SsoSchema= "Cas20";
            SubApp = string.Empty;
            // A marker text rather than an empty string, so a state that was never filled in still
            // has a non-empty user name.
            UserName = "new instance init";
            DBID = string.Empty;
            DBName = string.Empty;
            Tenant = string.Empty;
            // The default locale ID is 2052 unless the request sets another.
            LCID = 2052;
            EntryRole = string.Empty;
            FormId = string.Empty;
            FormType = string.Empty;
            PKId = string.Empty;
            OtherArgs = string.Empty;
            DynaCasParam = string.Empty;
            UserToken = string.Empty;
            AspNetSessionId = string.Empty;
            // Both dates start as local DateTime.Now at construction. LogoutDate therefore equals
            // the creation time until it is set, and reading XML without these elements keeps the
            // time of deserialization.
            CreateDate = DateTime.Now;
            LogoutDate = DateTime.Now;
        }

        /// <summary>
        /// 原始 Url，登录完成后会跳转到此 Url
        /// </summary>
        [XmlElement("originUrl")]
        public string OriginUrl { get; set; }

        /// <summary>
        /// 认证中心返回的票据
        /// </summary>
        [XmlElement("ticket")]
        public string Ticket { get; set; }

        /// <summary>
        /// 认证用户标识
        /// </summary>
        [XmlElement("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// 租户标识
        /// </summary>
        [XmlElement("tenant")]
        public string Tenant  { get; set; }

        /// <summary>
        /// 指向认证的数据中心ID，兼容旧系统，后续租户登录后获取对应的数据中心ID
        /// </summary>
        [XmlElement("dbid")]
        public string DBID { get; set; }

        /// <summary>
        /// 数据中心名称，兼容旧系统
        /// </summary>
        [XmlElement("dbname")]
        public string DBName { get; set; }

        /// <summary>
        /// 客户端Locale ID
        /// </summary>
        [XmlElement("lcid")]
        public int LCID { get; set; }

        /// <summary>
        /// 发出请求的系统标志
        /// </summary>
        [XmlElement("spUrl")]
        public string SPUrl { get; set; }


        /// <summary>
        /// 代表要求系统采取的操作类型，kdcrisoid（跳转同时认证）或 kdcrllogout（跳转登出）
        /// </summary>
        [XmlElement("reqIsoKey")]
        public string ReqIsoKey { get; set; }


        /// <summary>
        /// BOS二开应用名称
        /// </summary>
        [XmlElement("subApp")]
        public string SubApp { get; set; }


        /// <summary>
        /// 打开的单据页面（index.aspx,mform=form）
        /// </summary>
        [XmlElement("pageName")]
        public string PageName { get; set; }

        /// <summary>
        /// SSO协议<see cref="KdSsoSchema"/>，标识使用哪种SSO协议
        /// </summary>
        [XmlElement("ssoSchema")]
        public string SsoSchema { get; set; }


        /// <summary>
        /// 签署数据，来自第三方系统，内容为Json名值对格式，防篡改
        /// </summary>
        [XmlElement("signedData")]
        public string SignedData { get; set; }


        /// <summary>
        /// 返回消息，用于异常情况处理
        /// </summary>
        [XmlElement("message")]
        public string Message { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        [XmlElement("isSuccess")]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 备用登录方式URL，用户登录失败时显示备用链接
        /// </summary>
        [XmlElement("entryrole")]
        public string EntryRole { get; set; }

        /// <summary>
        /// 登录单据FormId，失败时备用，可能为Nurlize后的
        /// </summary>
        [XmlElement("formid")]
        public string FormId { get; set; }
        /// <summary>
        /// 登录单据FormId的参数
        /// </summary>
        [XmlElement("formargs")]
        public string FormArgs { get; set; }

        /// <summary>
        /// 打开的单据类型，如表单（Form）、列表（Bill）等
        /// </summary>
        [XmlElement("formtype")]
        public string FormType { get; set; }

        /// <summary>
        /// 其他登录前处理的标记，用于希望通过登录后同步处理业务。如流程的审批地址。
        /// </summary>
        [XmlElement("otherargs")]
        public string OtherArgs { get; set; }

        /// <summary>
        /// 业务动作的标记，先存后面的业务请求用
        /// </summary>
        [XmlElement("pkid")]
        public string PKId { get; set; }



        /// <summary>
        /// 动态存储CAS需要记录的会话状态参数
        /// </summary>
        [XmlElement("dynaCasParam")]
        public string DynaCasParam { get; set; }



        /// <summary>
        /// 前端传来的Token
        /// </summary>
        [XmlElement("userToken")]
        public string UserToken { get; set; }
        /// <summary>
        /// ASP.NET SessionId
        /// </summary>
        [XmlElement("aspNetSessionId")]
        public string AspNetSessionId { get; set; }

        /// <summary>
        /// 登出用户
        /// </summary>
        [XmlElement("isLogout")]
        public bool IsLogout { get; set; }

        #region 系统依赖字段（不需要前端PCasState传递）
        /// <summary>
        /// 创建日期
        /// </summary>
        [XmlElement("createDate")]
        public DateTime CreateDate { get; set; }


        /// <summary>
        /// 登出日期
        /// </summary>
        [XmlElement("logoutDate")]
        public DateTime LogoutDate { get; set; }
        #endregion
    }
}
