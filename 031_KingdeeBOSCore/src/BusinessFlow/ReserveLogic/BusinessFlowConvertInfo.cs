
/*
 * Carries reservation data along a bill conversion. Each BusinessFlowConvertInfo pairs the
 * upstream row, the downstream row and the reserved stock row, each named by an OriBillInfo, with
 * quantities and the target row's data. BusinessFlowReserveArgs bundles a list of these with the
 * target form metadata and the reserve service. OriBillInfo names a row by form id, bill id, entry
 * id and entry key, and trims each on the way in. Its operators, Equals, GetHashCode and the
 * OriBillCompare comparer all rest on those four values, so instances can key dictionaries or be
 * de-duplicated by value.
 */
namespace Kingdee.BOS.Core.BusinessFlow.ReserveLogic
{
    using System;
    using System.Collections.Generic;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.DataEntity;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;

    [Serializable]
    public class BusinessFlowConvertInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BusinessFlowConvertInfo()
        {
            // All three bill references start as empty OriBillInfo objects, so callers can set
            // their parts without null checks.
            this.SrcBillInfo = new OriBillInfo();
            this.TargetBillInfo = new OriBillInfo();
            this.InventoryInfo = new OriBillInfo();
        }

        /// <summary>
        /// 上游单信息
        /// </summary>
        public OriBillInfo SrcBillInfo { get; set; }

        /// <summary>
        /// 下游单信息
        /// </summary>
        public OriBillInfo TargetBillInfo { get; set; }

        /// <summary>
        /// 预留库存信息
        /// </summary>
        public OriBillInfo InventoryInfo { get; set; }

        /// <summary>
        /// 辅助单位保留数量
        /// </summary>
        public decimal SecInvQty { get; set; }

        /// <summary>
        /// 基本单位转换数量
        /// </summary>
        public decimal BaseConvertQty { get; set; }

        /// <summary>
        /// 目标单据数据
        /// </summary>
        public DynamicObject TargetEntryRowData { get; set; }

        /// <summary>
        /// 目标单据的实体对象
        /// </summary>
        public Entity TargetEntity { get; set; }

        /// <summary>
        /// 供应组织
        /// </summary>
        public long SupplyOrgId { get; set; }
    }

    /// <summary>
    /// 库存业务流转业务参数
    /// </summary>
    [Serializable]
    public class BusinessFlowReserveArgs
    {
        /// <summary>
        /// Backing field for IsReleaseReserveInConvert; false until set.
        /// </summary>
        private bool _isReleaseReserveInConvert;
        
        /// <summary>
        /// 下游单元数据
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; set; }
        
        /// <summary>
        /// 预留服务
        /// </summary>
        public Metadata.FormElement.FormBusinessService ReserveServiceMetaData { get; set; }
        
        /// <summary>
        /// 源单信息
        /// </summary>
        public List<BusinessFlowConvertInfo> ConvertRows { get; set; }

        /// <summary>
        /// 表示目标单据为红字入库单（如果目标单据不是红字入库单，则传入false），目前主要用于控制预 留是否需要取反
        /// </summary>
        /// <remarks>此出参数仅为库存预留使用，其他预留需求请添加自己的参数的，谢谢~！！！</remarks>
        public bool IsReleaseReserveInConvert
        {
            get { return _isReleaseReserveInConvert; }
            set { _isReleaseReserveInConvert = value; }
        }
    }

    /// <summary>
    /// 单据基本信息
    /// </summary>
    [Serializable]
    public class OriBillInfo
    {
        private string formId;
        private string interId;
        private string entryId;
        /// <summary>
        /// Initialized to empty so the three-argument constructor, which does not set it, still
        /// leaves a non-null entry key.
        /// </summary>
        private string entryKey = string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OriBillInfo()
        {
            // Goes through the trimming setters so every part starts as an empty string rather
            // than null.
            this.FormID ="";
            this.InterID ="";
            this.EntryID ="";
            this.Entrykey ="";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="billFromId"></param>
        /// <param name="billInterId"></param>
        /// <param name="billEntryId"></param>
        public OriBillInfo(string billFromId, string billInterId, string billEntryId)
        {
            // Null arguments become empty strings before trimming, so these constructors never
            // store a null part.
            billFromId = billFromId == null ? "" : billFromId;
            billInterId = billInterId == null ? "" : billInterId;
            billEntryId = billEntryId == null ? "" : billEntryId;

            this.formId = billFromId.Trim();
            this.interId = billInterId.Trim();
            this.entryId = billEntryId.Trim();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="billFromId"></param>
        /// <param name="billInterId"></param>
        /// <param name="billEntryId"></param>
        /// <param name="billEntrykey"></param>
        public OriBillInfo(string billFromId, string billInterId, string billEntryId, string billEntrykey)
            : this(billFromId, billInterId, billEntryId)
        {
            billEntrykey = billEntrykey == null ? "" : billEntrykey;

            // Runs after the three-argument constructor has set the other three parts.
            this.entryKey = billEntrykey.Trim();
        }

        /// <summary>
        /// 源单单据类型
        /// </summary>
        public string FormID
        {
            get
            {
                return this.formId;
            }
            set
            {
                // Values are trimmed, so ' A ' and 'A' are stored and compared alike.
                this.formId = value.Trim();
            }
        }

        /// <summary>
        /// 源单单据ID
        /// </summary>
        public string InterID
        {
            get
            {
                return this.interId;
            }
            set
            {
                this.interId = value.Trim();
            }
        }

        /// <summary>
        /// 源单单据分录ID
        /// </summary>
        public string EntryID
        {
            get
            {
                return this.entryId;
            }
            set
            {
                this.entryId = value.Trim();
            }
        }

        /// <summary>
        /// 源单单据分录"Entrykey"编码
        /// </summary>
        public string Entrykey
        {
            get
            {
                return this.entryKey;
            }
            set
            {
                this.entryKey = value.Trim();
            }
        }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取主键值：FormID#InterID#EntryID#Entrykey
        /// </summary>
        /// <returns></returns>
        public virtual string GetPkKey()
        {
            // Example: FormID 'SO', InterID '100', EntryID '5' and an empty entry key give
            // 'SO#100#5#'. Because the method is virtual, an override also changes GetHashCode and
            // OriBillCompare.GetHashCode.
            return string.Format("{0}#{1}#{2}#{3}", FormID, InterID, EntryID, this.entryKey);
        }

        /// <summary>
        ///  重载GetHashCode方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equal objects share the same four parts and so the same key string, which keeps this
            // hash consistent with == unless GetPkKey is overridden to use other values.
            return this.GetPkKey().GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any OriBillInfo, including a derived one, is compared by its four parts; null and
            // other types are unequal.
            OriBillInfo objSrcBillInfo = obj as OriBillInfo;
            if (objSrcBillInfo == null)
            {
                return false;
            }
            return this == objSrcBillInfo;
        }

        /// <summary>
        /// =
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        public static bool operator ==(OriBillInfo b1, OriBillInfo b2)
        {
            // The same reference, including two nulls, is equal.
            if (ReferenceEquals(b1, b2))
            {
                return true;
            }
            // The casts to object make these plain null tests; writing b1 == null here would call
            // this operator again and recurse without end.
            if ((object)b1 == null || (object)b2 == null) return false;
            // String == is ordinal and case-sensitive, so 'so' and 'SO' are different form ids;
            // BillNo takes no part.
            if (b1.FormID == b2.FormID
               && b1.InterID == b2.InterID
               && b1.EntryID == b2.EntryID
               && b1.Entrykey == b2.Entrykey
               )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// !=
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        public static bool operator !=(OriBillInfo b1, OriBillInfo b2)
        {
            return !(b1 == b2);
        }
    }

    /// <summary>
    /// SourceBillInfo实现自定义比较方法
    /// </summary>
    public class OriBillCompare : IEqualityComparer<OriBillInfo>
    {
        /// <summary>
        /// 相等
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(OriBillInfo x, OriBillInfo y)
        {
            // Uses the same rule as ==, so a HashSet or Dictionary built with this comparer groups
            // objects by their four parts.
            return x == y;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(OriBillInfo obj)
        {
            // Matches OriBillInfo.GetHashCode, so this comparer and the default equality agree.
            return obj.GetPkKey().GetHashCode();
        }
    }

}
