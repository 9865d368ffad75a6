/*
 * Serializable data shapes for help-assistant content and requests. HelpAssistantantInfo holds one
 * help entry with its ids, subsystem and object ids, a validity date and a list of ContentInfo
 * sections. Each section has a title, type, Seq number and a list of DetailInfo items, which carry
 * link, text, tag and picture fields with their own Seq and validity date. FlagshipFeatureInfo
 * describes a feature item with version, state and sort index, and HelpAssistantRequestInfo
 * carries request parameters. Every type except FlagshipFeatureInfo is marked Serializable, and
 * none has behaviour.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.HelpAssistant
{
    [Serializable]
    public class HelpAssistantantInfo
    {
        public long FID { get; set; }

        public long FYYID { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string SubSysId { get; set; }

        public string ObjectId { get; set; }

        public DateTime validDate { get; set; }

        /// <summary>
        /// HelpType
        /// </summary>
        public string HelpType { get; set; }

        public string Custom { get; set; }

        public bool IsSysSet { get; set; }

        /// <summary>
        /// No initializer is given, so this stays null until a creator assigns a list.
        /// </summary>
        public List<ContentInfo> Contents { get; set; }
    }

    [Serializable]
    public class ContentInfo
    {
        public long EntryId { get; set; }

        public string CTitle { get; set; }

        public string CType { get; set; }

        public int Seq { get; set; }

        /// <summary>
        /// Also without an initializer, so a section may carry a null Details list.
        /// </summary>
        public List<DetailInfo> Details { get; set; }
    }

    [Serializable]
    public class DetailInfo
    {
        public string LinkType { get; set; }

        public string HelpBook { get; set; }

        public string Url { get; set; }

        public string TextTitle { get; set; }

        public string Tag { get; set; }

        public string Pic { get; set; }

        public DateTime ValidDate { get; set; }

        public int Seq { get; set; }
    }

    /// <summary>
    /// 亮点功能信息
    /// </summary>
    public class FlagshipFeatureInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string  Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 子系统ID
        /// </summary>
        public string SubSystemid { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime ValidDate { get; set; }

        /// <summary>
        /// 更多状态 no OnlyRead Edit
        /// </summary>
        public string MorebtnState { get; set; }

        /// <summary>
        /// 模块
        /// </summary>
        public string ModuleKey { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string FeatureState { get; set; }

        /// <summary>
        /// 子模块名称
        /// </summary>
        public string SubsystemType { get; set; }

        /// <summary>
        /// 禁用
        /// </summary>
        public bool Disabled { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Index { get; set; }
    }

    [Serializable]
    public  class HelpAssistantRequestInfo
    {
        public string Prod_inst_code { get; set; }

        public string DBId { get; set; } 

        public string VersionId { get; set; }

        /// <summary>
        /// Kept as a string rather than a DateTime, unlike the ValidDate fields above.
        /// </summary>
        public string IncreDate { get; set; }
    }
}
