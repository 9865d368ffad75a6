/*
 * Result containers for checking materials before an allocation transfer. MaterialStatusCheckInfos
 * sorts material numbers by status (not audited, forbidden, normal), each separately for the
 * sending and receiving organization. NeedAllocateInfos reports whether an allocation is needed,
 * the affected material ids and numbers, and error messages. Both constructors start every
 * collection empty, so callers can add to them at once.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Organizations.ApplyAllocateMaterials
{
    /// <summary>
    /// 已归类的不同受控状态的行数据
    /// </summary>
    public class MaterialStatusCheckInfos
    {
        /// <summary>
        ///已分配出去的物料中,发出组织还没有将物料审核的物料编码集合
        /// </summary>
        public List<string> SourceOrgNotAuditNumbers { get; set; }
        /// <summary>
        /// 已分配出去的物料中,接收组织还没有将物料审核的物料编码集合
        /// </summary>
        public List<string> DestOrgNotAuditNumbers { get; set; }
        /// <summary>
        ///分配出组织需要禁止申请调拨的物料编码集合
        /// </summary>
        public List<string> SourceOrgForbidNumbers { get; set; }
        /// <summary>
        ///分配入组织需要禁止申请调拨的物料编码集合
        /// </summary>
        public List<string> DestOrgForbidNumbers { get; set; }
        /// <summary>
        /// 分配出组织可调拨的物料编码集合
        /// </summary>
        public List<string> SourceOrgNormalNumbers { get; set; }
        /// <summary>
        /// 分配入组织可调拨的物料编码集合
        /// </summary>
        public List<string> DestOrgNormalNumbers { get; set; }

        /// <summary>
        /// All six lists start empty rather than null, so a fresh instance reports no materials in
        /// any category, and callers can Add or read Count without null checks.
        /// </summary>
        public MaterialStatusCheckInfos()
        {
            this.SourceOrgNotAuditNumbers = new List<string>();
            this.DestOrgNotAuditNumbers = new List<string>();
            this.SourceOrgForbidNumbers = new List<string>();
            this.DestOrgForbidNumbers = new List<string>();
            this.SourceOrgNormalNumbers = new List<string>();
            this.DestOrgNormalNumbers = new List<string>();
        }
    }

    /// <summary>
    /// :判断物料是否需要调拨
    /// </summary>
    public class NeedAllocateInfos
    {
        /// <summary>
        /// 是否需要调拨
        /// </summary>
        public Boolean needAllocate { get; set; }

        /// <summary>
        /// 需要调拨的物料内码集合
        /// </summary>
        public List<string> lstNeedAllocateMaterialIds { get; set; }
        /// <summary>
        /// 需要调拨的物料码集合
        /// </summary>
        public List<string> lstNeedAllocateMaterialNumbers { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public Dictionary<String,string> dicErrorMessages { get; set; }
        /// <summary>
        /// The flag keeps its default of false. The three collections start empty, so an unfilled
        /// result means no allocation is needed and there are no errors.
        /// </summary>
        public NeedAllocateInfos()
        {
            this.lstNeedAllocateMaterialIds = new List<string>();
            this.lstNeedAllocateMaterialNumbers = new List<string>();
            this.dicErrorMessages = new Dictionary<string, string>();
        }
    }
}
