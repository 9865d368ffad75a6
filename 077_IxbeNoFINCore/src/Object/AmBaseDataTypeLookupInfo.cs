using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// Lookup description for a base-data F7 field, with defaults for key column names.
    /// </summary>
    public class AmBaseDataTypeLookupInfo
    {
        //处理所有显示年级编码、显示年级全名（如普通扩展表中明细字段）
        /// <summary>
        /// F7注册的formid
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// F7单据表
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Blank falls back to FID.
        /// </summary>
        private string pkFieldName;

        /// <summary>
        /// F7单据主键FID
        /// </summary>
        public string PKFieldName { get => string.IsNullOrWhiteSpace(pkFieldName) ? "FID" : pkFieldName; set => pkFieldName = value; }

        /// <summary>
        /// Blank falls back to PKFieldName, so by default the master key equals the primary key.
        /// </summary>
        private string masterFieldName;

        /// <summary>
        /// 主单据FID
        /// </summary>
        public string MasterFieldName { get => string.IsNullOrWhiteSpace(masterFieldName) ? PKFieldName : masterFieldName; set => masterFieldName = value; }
        /// <summary>
        /// F7单据编码字段FNumber
        /// </summary>
        public string NumberFieldName { get; set; }
        /// <summary>
        /// F7单据名称字段FName
        /// </summary>
        public string NameFieldName { get; set; }
        /// <summary>
        /// 组织字段FCreateOrgId
        /// </summary>
        public string OrgFieldName { get; set; }
        /// <summary>
        /// 显示全名是否是多语言字段
        /// </summary>
        public bool NameIsLocale { get; set; }
        /// <summary>
        /// 编码格式
        /// </summary>
        public string FlexNumber { get; set; }

        /// <summary>
        /// Strategy code read by the lookup code; no values are defined here.
        /// </summary>
        public int StrategeType { get; set; }
        /// <summary>
        /// 主键PK数据类型,true-数值型,false-文本类型
        /// </summary>
        public bool PKfieldDataType { get; set; }
    }
}
