/*
 * Holds the titles shown above a report as key, value and type entries, and reads an organization
 * ID from them for isolation. The AddTitle overloads build ReportTitle objects and append them.
 * GetOrgIsolateParam finds a title by key, parses its value and caches the result in the
 * collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class ReportTitles : Collection<ReportTitle>
    {
        /// <summary>
        /// Cached result of GetOrgIsolateParam; it is null until the first call.
        /// </summary>
        private Tuple<bool, long> OrgIsolation = null;

        /// <summary>
        /// 添加报表标题
        /// </summary>
        /// <param name="sTitleKey"></param>
        /// <param name="sTitleValue"></param>
        /// <param name="dataType"></param>
        public void AddTitle(string sTitleKey, string sTitleValue, SqlStorageType dataType)
        {
            var title = new ReportTitle(sTitleKey, sTitleValue, dataType);
            this.Add(title);
        }
        /// <summary>
        /// 添加标题
        /// </summary>
        /// <param name="sTitleKey"></param>
        /// <param name="sTitleValue"></param>
        public void AddTitle(string sTitleKey, string sTitleValue)
        {
            // This two-argument overload stores Varchar, not the Nvarchar default of the
            // three-argument ReportTitle constructor.
            var title = new ReportTitle(sTitleKey, sTitleValue, SqlStorageType.Varchar);
            this.Add(title);
        }

        /// <summary>
        /// 获取隔离的Org.Id
        /// </summary>       
        public Tuple<bool, long> GetOrgIsolateParam(string orgTitleKey)
        {

            // Once set, the cached tuple is returned on every later call, whatever orgTitleKey is
            // passed and whatever titles were added since.
            if (OrgIsolation != null)
            {
                return OrgIsolation;
            }
            // 是否要组织隔离
            OrgIsolation = new Tuple<bool, long>(false, 0);
            var findTitle = this.FirstOrDefault(p => p.TitleKey.Equals(orgTitleKey));
            long orgID = 0;
            // Key matching is case-sensitive. A value of "1001" gives (true, 1001), while a
            // missing title or an unparsable value such as "abc" leaves (false, 0).
            if (findTitle != null && long.TryParse(findTitle.TitleValue, out orgID))
            {
                OrgIsolation = new Tuple<bool, long>(true, orgID);
            }
            return OrgIsolation;
        }
    }

    [Serializable]
    public class ReportTitle
    {
        /// <summary>
        /// 报表标题字段类
        /// </summary>
        public ReportTitle()
        {
            this.Visible = true;
            this.UpdateTitleCaption = false;
        }

        /// <summary>
        /// 报表标题字段类
        /// </summary>
        /// <param name="sTitleKey"></param>
        /// <param name="sTitleValue"></param>
        public ReportTitle(string sTitleKey, string sTitleValue)
        {
            this.TitleKey = sTitleKey;
            this.TitleValue = sTitleValue;
            this.Visible = true;
            this.UpdateTitleCaption = false;
        }

        /// <summary>
        /// A call with just two strings binds to the two-argument constructor, which has no
        /// optional parameter, so DataType then stays at the enum's default value rather than
        /// Nvarchar.
        /// </summary>
        public ReportTitle(string sTitleKey, string sTitleValue, SqlStorageType dataType = SqlStorageType.Nvarchar) : this(sTitleKey, sTitleValue)
        {
            this.DataType = dataType;
        }

        [XmlIgnore]
        public SqlStorageType DataType { get; set; }

        public string TitleValue { get; set; }

        public string TitleKey { get; set; }

        public string TitleCaption { get; set; }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 是否更新Caption
        /// </summary>
        public bool UpdateTitleCaption { get; set; }
    }
}
