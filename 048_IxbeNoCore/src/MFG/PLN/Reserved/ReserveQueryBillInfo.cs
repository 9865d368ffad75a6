/*
 * Identifies one bill line in a reserve query, either as demand or as supply, and gives it a
 * string key so duplicates can be removed. GetKey builds that key from the bill's primary key and
 * a demand/supply letter. It appends the target entity only for supply-side plan orders. Both the
 * Equals override and the separate comparer decide equality by that key alone.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 预留查询单据的数据实体
    /// </summary>
    [Serializable]
    public class ReserveQueryBillInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReserveQueryBillInfo()
        {
            BillInfo = new OriBillInfo();
            IsDemand = false;
            DstControlEntity = "";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="billInfo">单据信息</param>
        /// <param name="isDemand"> 是否是需求单</param>
        /// <param name="dstControlEntity">预留转换单据体标识</param>

        public ReserveQueryBillInfo(OriBillInfo billInfo, bool isDemand,string dstControlEntity="")
        {
            this.BillInfo = billInfo;
            IsDemand = isDemand;
            // A null entity becomes an empty string and surrounding spaces are trimmed, so "
            // FBillHead " counts as "FBillHead" in GetKey.
            this.DstControlEntity = (dstControlEntity ?? "").Trim();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formId">单据的FormID</param>
        /// <param name="interId">单据的内码</param>
        /// <param name="entryId">单据的分录内码</param>
        /// <param name="isDemand"> 是否是需求单（不给时为供应单：057 ReserveLinkTraceBack 以三个参数查采购、生产、委外、计划订单）</param>
        /// <param name="dstControlEntity">预留转换单据体标识</param>
        public ReserveQueryBillInfo(string formId,string interId, string entryId, bool isDemand = false, string dstControlEntity = "")
        {
            this.BillInfo = new OriBillInfo(formId, interId, entryId);
            IsDemand = isDemand;
            this.DstControlEntity = (dstControlEntity ?? "").Trim();
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        public bool IsDemand { get; set; }

        /// <summary>
        /// 查询单据信息
        /// </summary>
        public OriBillInfo BillInfo { get; set; }

        /// <summary>
        /// 关系表目的单据体标识
        /// 强制预留表单转采购申请单、PLN_PLANORDER普通计划订单  需要此信息
        /// </summary>
        public string DstControlEntity { get; set; }

        /// <summary>
        /// 获取主键(点行查询执行模型前需要把计划订单去重,此key有实体标识)
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            // Only supply-side PLN_PLANORDER rows add the entity, so one plan order reached
            // through different target entities stays as separate entries. Inside this branch
            // IsDemand is false, so the letter is always "S".
            if(!IsDemand&& BillInfo.FormID == "PLN_PLANORDER")
            {
                // For example, with entity "FEntity" the key is the primary key followed by
                // "SFEntity". With "FBillHead" or an empty entity it is the primary key followed
                // by "S", so those two cases merge into one entry.
                return string.Format("{0}{1}{2}", BillInfo.GetPkKey(), IsDemand ? "D" : "S", DstControlEntity == "FBillHead" ? "" : DstControlEntity);
            }
            return string.Format("{0}{1}", BillInfo.GetPkKey(), IsDemand ? "D" : "S");
        }        

        public override bool Equals(object obj)
        {
            if(obj is ReserveQueryBillInfo)
            {
                ReserveQueryBillInfo cObj = obj as ReserveQueryBillInfo;
                if(GetKey().Equals(cObj.GetKey()))
                {
                    return true;
                }
                return false;
            }
            // Any object that is not a ReserveQueryBillInfo falls back to object.Equals, which
            // compares references.
            return base.Equals(obj);
        }
    }

    /// <summary>
    /// 预留查询比较
    /// </summary>
    public class ReserveQueryBillInfoCompare : IEqualityComparer<ReserveQueryBillInfo>
    {
        public bool Equals(ReserveQueryBillInfo x, ReserveQueryBillInfo y)
        {
            if(x.GetKey().Equals(y.GetKey()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the same key that Equals compares, so this comparer suits Distinct, HashSet and
        /// Dictionary.
        /// </summary>
        public int GetHashCode(ReserveQueryBillInfo obj)
        {
            return obj.GetKey().GetHashCode();
        }
    }

}
