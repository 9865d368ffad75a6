using System;
using System.Drawing;

namespace Kingdee.BOS
{
    /// <summary>Database product of a data centre (Oracle = 2, Oracle9 = 7, Oracle10 = 8 as callers cast them).</summary>
    [Serializable]
    public enum DatabaseType
    {
        MS_SQL_Server = 0,
        SqlServer = 0,
        SQLServer = 0,
        SQLSERVER = 0,
        MSSQL = 0,
        MsSql = 0,
        MSSqlServer = 0,
        DB2 = 1,
        Oracle = 2,
        PostgreSQL = 3,
        MySQL = 4,
        DM = 5,
        KingbaseES = 6,
        Oracle9 = 7,
        Oracle10 = 8,
        KingbaseR6 = 9,
        KDBASE = 10,
        ALI = 11,
    }

    /// <summary>The kind of client a session comes from.</summary>
    [Serializable]
    public enum ClientType
    {
        Silverlight = 0,
        SL = 0,
        SILVERLIGHT = 0,
        silverLight = 0,
        RIA = 0,
        WPF = 1,
        Desktop = 1,
        RichClient = 1,
        Mobile = 2,
        MOBILE = 2,
        Mob = 2,
        Mobils = 2,
        mb = 2,
        Phone = 2,
        Html = 4,
        HTML = 4,
        Html5 = 4,
        H5 = 4,
        WinForm = 8,
        Winform = 8,
        Client = 8,
        H5mobile = 16,
        MOBILE_H5 = 16,
        WebApi = 32,
        BackGround = 64,
        UniversalClient = 128,
        SubFlex = 256,
        Dynamic_Form = 512,
    }

    /// <summary>The kind of web entry a request came through.</summary>
    [Serializable]
    public enum WebType
    {
        WEB = 0,
        Form = 0,
        BOS = 0,
        ERP = 0,
        WebService = 1,
        WebSercice = 1,
        Api = 2,
        WebApi = 2,
        WEBAPI = 2,
        Mobile = 3,
        MOBILE = 3,
        WEBCS = 4,
    }

    /// <summary>A language of the system: LCID and name.</summary>
    [Serializable]
    public class LanguageInfo
    {
        public LanguageInfo()
        {
        }

        public LanguageInfo(int localeId, string localeName)
        {
            this.LocaleId = localeId;
            this.LocaleName = localeName;
        }

        public int LocaleId { get; set; }

        public string LocaleName { get; set; }

        public override string ToString()
        {
            return this.LocaleName;
        }
    }

    /// <summary>A time zone of the system: offset from UTC and names.</summary>
    [Serializable]
    public class KDTimeZone
    {
        /// <summary>Earliest date the system stores.</summary>
        public static readonly DateTime MinSystemDateTime = new DateTime(1900, 1, 1);

        /// <summary>Latest date the system stores.</summary>
        public static readonly DateTime MaxSystemDateTime = new DateTime(9999, 12, 31);

        public KDTimeZone()
        {
        }

        public KDTimeZone(long id, string number, LocaleValue standardName, TimeSpan utcOffset, bool canBeUsed)
        {
            this.Id = id;
            this.Number = number;
            this.StandardName = standardName;
            this.UtcOffset = utcOffset;
            this.CanBeUsed = canBeUsed;
        }

        public long Id { get; set; }

        public string Number { get; set; }

        public LocaleValue StandardName { get; set; }

        public TimeSpan UtcOffset { get; set; }

        public bool CanBeUsed { get; set; }

        /// <summary>A time of this zone as the same moment in the destination zone.</summary>
        public DateTime ConvertTime(DateTime dateTime, KDTimeZone destinationTimeZone)
        {
            if (destinationTimeZone == null || dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
            {
                return dateTime;
            }
            TimeSpan shift = destinationTimeZone.UtcOffset - this.UtcOffset;
            if (shift == TimeSpan.Zero)
            {
                return dateTime;
            }
            long ticks = dateTime.Ticks + shift.Ticks;
            if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
            {
                return dateTime;
            }
            return new DateTime(ticks, dateTime.Kind);
        }

        public override string ToString()
        {
            return this.StandardName == null ? this.Number : this.StandardName.ToString();
        }
    }

    /// <summary>Sign-in data of a micro-blog account bound to the user.</summary>
    [Serializable]
    public class KDOAuthInfo
    {
        public string Account { get; set; }

        public string TokenKey { get; set; }

        public string TokenSecret { get; set; }

        public string NetWorkID { get; set; }

        public string CompanyNetworkID { get; set; }

        public string UserId { get; set; }

        /// <summary>Address of the micro-blog server (its API lies below it).</summary>
        public string WeiboUrl { get; set; }

        public string AppKey { get; set; }

        public string AppSecret { get; set; }
    }

    /// <summary>What the client told about itself.</summary>
    [Serializable]
    public class ClientInfo
    {
        public ClientType ClientType { get; set; }

        public string IpAddress { get; set; }

        public string MacAddress { get; set; }

        public string BrowserType { get; set; }

        public string EntryPageUrl { get; set; }

        /// <summary>Size of the area the client can show forms in.</summary>
        public Size AvailableAreaSize { get; set; }
    }

    /// <summary>The third-party application (light app) a session was opened from.</summary>
    [Serializable]
    public class ThirdAppContext
    {
        public string eid { get; set; }

        public string appid { get; set; }

        public string agentid { get; set; }

        public string openid { get; set; }

        public string thirdUserId { get; set; }

        public string thirdUserName { get; set; }
    }
}
