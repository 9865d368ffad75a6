/*
 * Serializable parameter and view types that a client sends or receives about settings,
 * field-to-table relations, activation views and white lists. Apart from the CvpInitPara
 * constructor, they hold plain auto-properties with no behaviour. EnumCvpEnType supplies an int
 * constant in place of an enum.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Cvp
{
    /// <summary>
    /// 初始化参数-前端传入
    /// </summary>
    [Serializable]
    public class CvpInitPara
    {
        /// <summary>
        /// FieldKeys starts as an empty list, so callers can add keys straight away; the other list
        /// properties in this file are null until assigned.
        /// </summary>
        public CvpInitPara()
        {
            this.FieldKeys = new List<string>();
        }

        public string CvpId { get; set; }

        public string FormId { get; set; }

        public List<string> FieldKeys { get; set; }

        public bool IsEnableIV { get; set; }

    }

    /// <summary>
    /// Minimal success flag and message returned after initialization.
    /// </summary>
    [Serializable]
    public class CvpInitResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }
    }
    /// <summary>
    /// Groups the fields that share one table name; each entry pairs a CvpId with a column name.
    /// </summary>
    [Serializable]
    public class CvpTableRelation
    {
        public string CvpTableName { get; set; }

        public List<CvpFieldTableRelation> FieldItems { get; set; }
    }
    [Serializable]
    public class CvpFieldTableRelation
    {
        public string CvpId { get; set; }
        public string FieldName { get; set; }
    }
    /// <summary>
    /// View model pairing the forms with their fields and the available CvpInfo entries.
    /// </summary>
    [Serializable]
    public class CvpActivateView
    {
        public List<CvpActivateForm> Forms { get; set; }

        public List<CvpInfo> CvpInfos { get; set; }
    }

    [Serializable]
    public class CvpActivateViewPara
    {
        public bool IsShowOnlyUsed { get; set; }
    }

    /// <summary>
    /// 脱敏设置
    /// </summary>
    [Serializable]
    public class CvpCreateSetting
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public int LocationType { get; set; }

        public bool EnableIV { get; set; }

        public bool IsVisible { get; set; }

        public bool IsSysPreSet { get; set; }

        public bool IsAutoRefresh { get; set; }

        public int AutoRefreshInterval { get; set; }

        public int CvpType { get; set; }

        /// <summary>
        /// 是否新建的脱敏方案
        /// </summary>
        public bool IsNewSetting { get; set; }

        /// <summary>
        /// 是否默认脱敏方案
        /// </summary>
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// One field of a form and its table column linked to a key id, with an enable switch.
    /// </summary>
    [Serializable]
    public class CvpFieldInfo
    {
        public string FormId { get; set; }
        public string EntityKey { get; set; }
        public string FieldKey { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string CvpKeyId { get; set; }

        public bool IsEnable { get; set; }

    }

    /// <summary>
    /// Full definition of one entry as it is listed and selected.
    /// </summary>
    [Serializable]
    public class CvpInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public int EnType { get; set; }

        public bool IsEnableIV { get; set; }

        public int LocationType { get; set; }

        public string ClassName { get; set; }

        public string RootInfo { get; set; }

        public string DataInfo { get; set; }

        /// <summary>
        /// 这个属性仅给复杂参数的方案用,一般方案直接取DataInfo即可
        /// </summary>
        public string DataInfoComplex { get; set; }

        public string CustomPara { get; set; }

        public bool IsDefault { get; set; }

        public string Files { get; set; }

        public bool IsVisible { get; set; }

        public bool IsSysPreSet { get; set; }
        
        public int CvpType { get; set; }

    }

    /// <summary>
    /// List of white-list entries; each one names a form field with enable, in-use and preset
    /// flags.
    /// </summary>
    [Serializable]
    public class CvpWhiteListView
    {
        public List<CvpWhiteListItem> Items { get; set; }
    }
    [Serializable]
    public class CvpWhiteListItem
    {
        public string Id { get; set; }

        public string FormId { get; set; }

        public string FormName { get; set; }

        public string FieldCaption { get; set; }

        public string FieldKey { get; set; }

        public bool IsEnable { get; set; }

        public bool IsUsed { get; set; }

        public bool IsSysPreSet { get; set; }

    }

    /// <summary>
    /// A constant class rather than an enum, so Default can be compared directly with int
    /// properties.
    /// </summary>
    public class EnumCvpEnType
    {
        public const int Default = 0;
    }
}
