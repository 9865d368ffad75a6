/*
 * Value types that identify a source bill by form, internal ID and entry ID, and a record that
 * chains four such identities: source demand, parent demand, demand and supply.
 * ReservelinkBillStruct.ToString builds its key from each BillInfoStruct.ToString, so the two
 * formats together define the composite string.
 */
using System;

namespace IxbeNo.Core.MFG.PLN.PLNStruct
{
    public struct BillInfoStruct
    {
        /// <summary>
        /// 源单类型
        /// </summary>
        public string SrcFormID_Id { get; set; }

        /// <summary>
        /// 源单内码
        /// </summary>
        public string SrcInterID { get; set; }

        /// <summary>
        /// 源单分录内码
        /// </summary>
        public string SrcEntryId { get; set; }

        /// <summary>
        /// 备用字符串
        /// </summary>
        public string commonStrType { get; set; }

        /// <summary>
        /// Joins the three IDs with underscores, e.g. form A, inter ID 10 and entry 3 give A_10_3.
        /// commonStrType is left out, so values that differ only there give the same string, and a
        /// null part becomes an empty segment.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}_{1}_{2}", SrcFormID_Id, SrcInterID, SrcEntryId);
        }
    }

    public struct BillInfoToOtherPopertyStruct
    {
        /// <summary>
        /// 关系追踪的单据
        /// </summary>
        public BillInfoStruct billInfoStruct { get; set; }

        /// <summary>
        /// 该单据单位成本对应的数量
        /// </summary>
        public Decimal billInfoStructQty { get; set; }
    }

    public struct ReservelinkBillStruct
    {
        /// <summary>
        /// 源需求单据
        /// </summary>
        public BillInfoStruct SrcDemandBillInfo { get; set; }

        /// <summary>
        /// 上层需求单据
        /// </summary>
        public BillInfoStruct ParentDemandBillInfo { get; set; }

        /// <summary>
        /// 需求单据
        /// </summary>
        public BillInfoStruct DemandBillInfo { get; set; }

        /// <summary>
        /// 供应单据
        /// </summary>
        public BillInfoStruct SupplyBillInfo { get; set; }

        public override string ToString()
        {
            return String.Format("{0}|{1}|{2}|{3}"
                , SrcDemandBillInfo.ToString()
                , ParentDemandBillInfo.ToString()
                , DemandBillInfo.ToString()
                , SupplyBillInfo.ToString());
        }
    }
}
