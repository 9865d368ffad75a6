using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.SalePrice
{
    /// <summary>
    /// 取价的一些参数，免得日后参数太多，每次修改方法。
    /// </summary>
    [Serializable]
    public class GetSalePriceArg : ICloneable
    {
        /// <summary>
        /// Text and assistant options start empty, base data options start at "0". These defaults
        /// are part of Equals and GetHashCode, so two new instances compare equal.
        /// </summary>
        public GetSalePriceArg()
        {
            //初始化
            DefAssistantOId = "";
            DefAssistantTId = "";
            DefBaseDataOId = "0";
            DefBaseDataTId = "0";
            DefTextO = "";
            DefTextT = "";
        }
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }
        /// <summary>
        /// 销售组织id
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 客户id
        /// </summary>
        public long CustomerId { get; set; }
        /// <summary>
        /// 客户类型id
        /// </summary>
        public string CustomerTypeId { get; set; }
        /// <summary>
        /// 销售业务员id
        /// </summary>
        public long SalerId { get; set; }
        /// <summary>
        /// 销售部门id
        /// </summary>
        public long DepartmentId { get; set; }
        /// <summary>
        /// 销售组
        /// </summary>
        public long GroupId { get; set; }
        /// <summary>
        /// 价目表Fid
        /// </summary>
        public long PriceListFid { get; set; }
        /// <summary>
        /// 物料id
        /// </summary>
        public long MaterialId { get; set; }
        /// <summary>
        /// 物料主表id
        /// </summary>
        public long MaterialMasterId { get; set; }
        /// <summary>
        /// 物料分组
        /// </summary>
        public long MaterialGroupId { get; set; }
        /// <summary>
        /// 是否含税价
        /// </summary>
        public bool IsIncludedTax { get; set; }
        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsFree { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// 币别
        /// </summary>
        public long SettleCurrencyId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 单据计价单位
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 物料计价单位
        /// </summary>
        public long MaterialPriceUnitId { get; set; }
        /// <summary>
        /// 辅助属性
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 辅助属性界面实体，多辅助属性模式用到，传入不能为空
        /// </summary>
        public DynamicObject AuxProp { get; set; }

        /// <summary>
        /// BomId
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        /// Lot
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 取价选项策略的单据基础资料字段
        /// </summary>
        public string DefBaseDataOId { get; set; }
        /// <summary>
        /// 取价选项策略的价目表基础资料字段
        /// </summary>
        public string DefBaseDataTId { get; set; }
        /// <summary>
        /// 取价选项策略的单据辅助资料字段
        /// </summary>
        public string DefAssistantOId { get; set; }
        /// <summary>
        /// 取价选项策略的价目表辅助资料字段
        /// </summary>
        public string DefAssistantTId { get; set; }
        /// <summary>
        /// 取价选项策略的单据文本资料字段
        /// </summary>
        public string DefTextO { get; set; }
        /// <summary>
        /// 取价选项策略的价目表文本资料字段
        /// </summary>
        public string DefTextT { get; set; }

        #region 扣取方式
        
        /// <summary>
        /// 录入时间
        /// </summary>
        public DateTime EntryDate { get; set; }
        #endregion

        /// <summary>
        /// Values that decide equality and hashing. Row, customer, saler, department, group, qty,
        /// tax rate, IsFree, AuxProp and EntryDate are left out, so args differing only in those
        /// count as the same lookup.
        /// </summary>
        private IEnumerable<object> GetAtomicValues()
        {
            //建议先传过来已经取好的price list id,可以加快速度
            yield return PriceListFid > 0 ? PriceListFid : 0;
            // Any PriceListFid of zero or less is folded to 0, so all such values compare equal.
            yield return MaterialMasterId;
            yield return SettleCurrencyId;
            yield return OrgId;
            yield return IsIncludedTax;
            yield return UnitId;
            yield return MaterialPriceUnitId;
            yield return AuxPropId;
            yield return BomId;
            yield return Lot;
            yield return DefBaseDataOId;
            yield return DefBaseDataTId;
            yield return DefAssistantOId;
            yield return DefAssistantTId;
            yield return DefTextO;
            yield return DefTextT;
        }
        /// <summary>
        /// XOR of the element hashes; nulls count as 0. It stays in step with Equals because both
        /// use GetAtomicValues.
        /// </summary>
        public override int GetHashCode()
        {
            return GetAtomicValues().Select(x => x != null ? x.GetHashCode() : 0).Aggregate((x, y) => x ^ y);
        }

        #region ICloneable 成员

        /// <summary>
        /// Shallow copy: AuxProp is shared with the clone.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            GetSalePriceArg pExist = obj as GetSalePriceArg;
            if (pExist == null) return false;

            // Compares element by element in order with Equals, so boxed values compare by value.
            return GetAtomicValues().SequenceEqual(pExist.GetAtomicValues());
        }

        #endregion
    }
}
