using System;
using System.Collections.Generic;
using System.Globalization;

namespace Kingdee.BOS
{
    /// <summary>
    /// The session context: who the user is, which data centre (database) and language the work is
    /// done in, and from which client. It travels with every call (ContextConverter gives its JSON form).
    /// </summary>
    [Serializable]
    public class Context
    {
        /// <summary>Kind of database a data centre is.</summary>
        [Serializable]
        public enum DataBaseCategory
        {
            Normal = 0,
            Management = 1,
            Master = 2,
            DataCenter = 3,
            Standalone = 4,
            MultiLanguage = 5,
            Cloud = 6,
            CloudBased = 7,
            ClouldSvrDb = 8,
            ActiveDC = 9,
        }

        private CultureInfo _userLocale = new CultureInfo(2052);

        public Context()
        {
            this.UseLanguages = new List<LanguageInfo>();
            this.SysLanguages = new List<LanguageInfo>();
            this.UseLanguageIds = new List<int>();
            this.SysLanguageIds = new List<int>();
            TimeSpan localOffset = TimeZoneInfo.Local.BaseUtcOffset;
            this.SystemTimeZone = new KDTimeZone(0, TimeZoneInfo.Local.Id, new LocaleValue(TimeZoneInfo.Local.StandardName, 2052), localOffset, true);
            this.CurrentUserTimeZone = this.SystemTimeZone;
            this.TransIsolationLevel = System.Transactions.IsolationLevel.ReadCommitted;
            this.ContextId = Guid.NewGuid().ToString();
            this.CreateContextGuid = this.ContextId;
        }

        #region user and locale

        /// <summary>Language the user works in (never null).</summary>
        public CultureInfo UserLocale
        {
            get { return this._userLocale; }
            set { this._userLocale = value ?? new CultureInfo(2052); }
        }

        /// <summary>Language the logs are written in.</summary>
        public CultureInfo LogLocale { get; set; }

        /// <summary>The thread the context is used on (the calling thread); not serialized.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Threading.Thread CurrentThread
        {
            get { return System.Threading.Thread.CurrentThread; }
        }

        /// <summary>Default language of the data centre.</summary>
        public CultureInfo DefaultLocale { get; set; }

        /// <summary>Formats (dates, numbers) of the user's region.</summary>
        public CultureInfo Region { get; set; }

        public List<LanguageInfo> UseLanguages { get; set; }

        public List<LanguageInfo> SysLanguages { get; set; }

        public List<int> UseLanguageIds { get; set; }

        public List<int> SysLanguageIds { get; set; }

        public bool IsCH_ZH_AutoTrans { get; set; }

        public bool AutoFillLanWhenSave { get; set; }

        public long UserId { get; set; }

        public string UserName { get; set; }

        public string LoginName { get; set; }

        public string UserToken { get; set; }

        public string UserEmail { get; set; }

        public string UserPhone { get; set; }

        public string KDPassportId { get; set; }

        public string EntryRole { get; set; }

        public string UserX509Certificate { get; set; }

        public KDOAuthInfo WeiboAuthInfo { get; set; }

        public OrganizationInfo CurrentOrganizationInfo { get; set; }

        public bool IsMultiOrg { get; set; }

        public KDTimeZone CurrentUserTimeZone { get; set; }

        public KDTimeZone SystemTimeZone { get; set; }

        public bool IsStartTimeZoneTransfer { get; set; }

        public bool IsViewOnly { get; set; }

        #endregion

        #region data centre

        public string DBId { get; set; }

        public string DataCenterName { get; set; }

        public string DataCenterNumber { get; set; }

        public DatabaseType DatabaseType { get; set; }

        public DataBaseCategory DatabaseCategory { get; set; }

        public string DataBaseMajorVersion { get; set; }

        public string LogDbId { get; set; }

        public Context LogDBContext { get; set; }

        /// <summary>Data centre used for queries (reports, lists) instead of DBId, when set.</summary>
        public string QueryDBId { get; set; }

        public bool QueryDBIsConnect { get; set; }

        public string GDCID { get; set; }

        public string TenantId { get; set; }

        public string Gsid { get; set; }

        public int TRLevel { get; set; }

        /// <summary>Product edition; 1 is the single-organization edition.</summary>
        public int ProductEdition { get; set; }

        public bool IsDeployAsPublicCloud { get; set; }

        public string CustomName { get; set; }

        public string DisplayVersion { get; set; }

        public System.Transactions.IsolationLevel TransIsolationLevel { get; set; }

        public string UserTransactionId { get; set; }

        public string NetCtrlMonitorIDForDataCenterM { get; set; }

        #endregion

        #region client and session

        public ClientType ClientType { get; set; }

        public ClientInfo ClientInfo { get; set; }

        public ClientInfo DBClientInfo { get; set; }

        public WebType ServiceType { get; set; }

        public LightAppContext LightApp { get; set; }

        public ThirdAppContext ThirdApp { get; set; }

        public WeiXinContext WXApp { get; set; }

        public string SessionId { get; set; }

        public string ContextId { get; set; }

        public string CreateContextGuid { get; set; }

        public int ContextResultType { get; set; }

        public long LoginTimestamp { get; set; }

        public string IpAddress { get; set; }

        public string FullClientIP { get; set; }

        public string GateWayIp { get; set; }

        public string ComputerName { get; set; }

        public string CurrentServerName { get; set; }

        public string ServerUrl { get; set; }

        public string ConsoleFormId { get; set; }

        public string ConsolePageId { get; set; }

        public string ModuleName { get; set; }

        public string CallerName { get; set; }

        public string CallStack { get; set; }

        #endregion

        /// <summary>True for the single-organization edition.</summary>
        public bool IsStandardEdition()
        {
            return this.ProductEdition == 1;
        }

        /// <summary>Key of the cache area of this data centre and language.</summary>
        public string GetAreaCacheKey()
        {
            return string.Format("{0}_{1}", this.DBId, this.UserLocale.LCID);
        }

        /// <summary>Key of the cache of this data centre.</summary>
        public string GetDBCacheKey()
        {
            return this.DBId;
        }

        /// <summary>
        /// The context to run queries with: a copy pointing at the query data centre when one is set
        /// and reachable, else this context.
        /// </summary>
        public Context GetQueryDBContext()
        {
            if (string.IsNullOrWhiteSpace(this.QueryDBId) || !this.QueryDBIsConnect || string.Equals(this.QueryDBId, this.DBId, StringComparison.OrdinalIgnoreCase))
            {
                return this;
            }
            Context query = (Context)this.MemberwiseClone();
            query.DBId = this.QueryDBId;
            return query;
        }

        public override string ToString()
        {
            return string.Format("{0}@{1}", this.UserName, this.DBId);
        }
    }
}
