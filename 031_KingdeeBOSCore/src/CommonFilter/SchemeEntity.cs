/*
 * A saved filter scheme: who owns it and which form it belongs to, plus a set of serialized
 * setting strings for filter, sort, columns, grouping, summary, status and org isolation.
 * IsolationOrgList is a parsed view over the comma-separated IsolationOrgListSetting.
 * ClearSetting, CopySetting and GetNewSchemeEntity are virtual, and SQLFilterSchemeEntity
 * overrides all three to cover its extra SQLFilterSetting. A copy made through GetNewSchemeEntity
 * followed by CopySetting therefore keeps that setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter
{
    [DataEntityType]
    [Serializable]
    public class SchemeEntity
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormID
        {
            get;
            set;
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public string SchemeID
        {
            get;
            set;
        }

        /// <summary>
        /// 方案名
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 所属用户
        /// </summary>
        public Int64 UserID
        {
            get;
            set;
        }
        public bool IsNextEntryScheme { get; set; }

        /// <summary>
        /// 是否默认方案
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// 是否公共方案
        /// </summary>
        public bool IsShare
        {
            get;
            set;
        }

        /// <summary>
        /// 排序
        /// </summary>
        public int Seq
        {
            get;
            set;
        }

        public DefualtSchemeEnum DefaultFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 组织隔离子集。第一个元素保存的是所属组织织内码，即ParentID字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string IsolationOrgListSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 组织隔离子集
        /// </summary>
        public List<long> IsolationOrgList
        {
            get
            {
                // A blank setting yields a new empty list, never null.
                if (string.IsNullOrWhiteSpace(IsolationOrgListSetting))
                {
                    return new List<long>();
                }
                // Each part goes through Convert.ToInt64, so "101,102" gives [101, 102]. A
                // non-numeric or empty part, as in "101,,102", throws. A new list is built on
                // every read, so adding to it does not change the setting.
                string[] temp = IsolationOrgListSetting.Split(',');
                return temp.Select(p=>Convert.ToInt64(p)).ToList();
            }
            set
            {
                // The setter joins with commas, so [101, 102] becomes "101,102" and an empty list
                // becomes "". Passing null throws.
                IsolationOrgListSetting = String.Join(",",value);
            }
        }

        /// <summary>
        /// 过滤设置
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string FilterSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 快速过滤
        /// </summary>
        [SimpleProperty]
        public string QuickFilterSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 排序设置
        /// </summary>
        [SimpleProperty]
        public string SortSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 批量过滤设置
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string BatchFilterSetting { get; set; }
       
        /// <summary>
        /// 列表排序
        /// </summary>
        [SimpleProperty]
        public string ColumnSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 自定义过滤
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string CustomFilterSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 统计
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string SummarySetting
        {
            get;
            set;
        }

        /// <summary>
        /// 分组
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string GroupSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 状态过滤
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string StatusFilterSetting
        {
            get;
            set;
        }

        [DefaultValue(0)]
        [SimpleProperty]
        public int OrgAffiliationID
        {
            get;
            set;
        }

        /// <summary>
        /// 选择全部组织，业务范围包括：基础资料
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsSelectAllOrg { get; set; }

        private int _maxRowCount = 2000;
        /// <summary>
        /// 最大行数 默认2000
        /// </summary>
        public int MaxRowCount
        {
            get { return this._maxRowCount; }
            set
            {
                // Only positive values or -1 are accepted. Zero and other negative values are
                // silently ignored and the previous value stays.
                if (value > 0 || value == -1)
                {
                    this._maxRowCount = value;
                }
            }
        }

        public static string DEFAULT_SCHEME_ID = "defaultSchemeID";

        public static string DEFAULT_SCHEME_NAME = "Default Scheme";

        public static string DEFAULT_SCHEME_NAME_CUSTOM = "Custom Default Scheme";

        public static string DEFAULT_SCHEME_NAME_PRESET = "Default Scheme Preset";

        public static string DEFAULT_SCHEME_NAME_PRESET_ENT = "Default Scheme Preset Ent";

        public static int FLAG_IS_DEFAULT = 1;//是否默认方案

        public static int FLAG_DEFAULT_AND_ENTER = 2;//进入F7时默认方案
        /// <summary>
        /// 构造方法
        /// </summary>
        public SchemeEntity()
        {
            // Only these settings start as empty strings. FilterSetting, SortSetting,
            // ColumnSetting, QuickFilterSetting and BatchFilterSetting stay null until assigned.
            IsolationOrgListSetting = "";
            CustomFilterSetting = "";
            SummarySetting = "";
            GroupSetting = "";
            StatusFilterSetting = "";
            IsSelectAllOrg = false;
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// 清空一些设置
        /// </summary>
        public virtual void ClearSetting()
        {
            // SchemeID, Name, FormID, UserID, IsShare and Seq are left as they are, so the scheme
            // keeps its identity while losing its settings.
            DefaultFlag = DefualtSchemeEnum.NOT_DEFAULT;
            IsDefault = false;
            IsolationOrgListSetting = "";
            FilterSetting = "";
            BatchFilterSetting = string.Empty;
            SortSetting = "";
            ColumnSetting = "";
            StatusFilterSetting = "";
            CustomFilterSetting = "";
            GroupSetting = "";
            SummarySetting = "";
            QuickFilterSetting = "";
            MaxRowCount = 2000;
            IsSelectAllOrg = false;
        }

        /// <summary>
        /// 复制过滤设置到另外一个方案
        /// </summary>
        /// <param name="schemeentity"></param>
        public virtual void CopySetting(SchemeEntity schemeentity)
        {
            // Every listed value on the target is overwritten. Seq, IsNextEntryScheme and
            // OrgAffiliationID are not copied.
            schemeentity.SchemeID = SchemeID;
            schemeentity.Name = Name;
            schemeentity.FormID = FormID;
            schemeentity.UserID = UserID;
            schemeentity.DefaultFlag = DefaultFlag;
            schemeentity.IsDefault = IsDefault;
            schemeentity.IsolationOrgListSetting = IsolationOrgListSetting;
            schemeentity.FilterSetting = FilterSetting;
            schemeentity.BatchFilterSetting = BatchFilterSetting;
            schemeentity.SortSetting = SortSetting;
            schemeentity.ColumnSetting = ColumnSetting;
            schemeentity.CustomFilterSetting = CustomFilterSetting;
            schemeentity.GroupSetting = GroupSetting;
            schemeentity.StatusFilterSetting = StatusFilterSetting;
            schemeentity.QuickFilterSetting = QuickFilterSetting;
            schemeentity.SummarySetting = SummarySetting;
            schemeentity.MaxRowCount = MaxRowCount;
            schemeentity.IsSelectAllOrg = IsSelectAllOrg;
            schemeentity.IsShare = IsShare;
        }

        /// <summary>
        /// 获取一个新的对象
        /// </summary>
        /// <returns></returns>
        public virtual SchemeEntity GetNewSchemeEntity()
        {
            return new SchemeEntity();
        }
    }

    /// <summary>
    /// 单据查询方案实体数据模型
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class SQLFilterSchemeEntity : SchemeEntity
    {
        /// <summary>
        /// 过滤设置
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty]
        public string SQLFilterSetting
        {
            get;
            set;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public SQLFilterSchemeEntity() : base()
        {
        }

        /// <summary>
        /// 清空一些设置
        /// </summary>
        public override void ClearSetting()
        {
            base.ClearSetting();
            SQLFilterSetting = "";
        }

        /// <summary>
        /// 复制过滤设置到另外一个方案
        /// </summary>
        /// <param name="schemeentity"></param>
        public override void CopySetting(SchemeEntity schemeentity)
        {
            // SQLFilterSetting is copied when the target is of the same subtype.
            base.CopySetting(schemeentity);
            // A plain SchemeEntity target receives everything except SQLFilterSetting, which only
            // an instance of this subtype can hold.
            SQLFilterSchemeEntity sqlScheme = schemeentity as SQLFilterSchemeEntity;
            if (sqlScheme != null)
            {
                sqlScheme.SQLFilterSetting = SQLFilterSetting;
            }
        }

        /// <summary>
        /// 获取一个新的对象
        /// </summary>
        /// <returns></returns>
        public override SchemeEntity GetNewSchemeEntity()
        {
            return new SQLFilterSchemeEntity();
        }
    }
}
