namespace IxbeNo.Core.BD
{
    /// <summary>
    /// Pairs a customer with a master id and a detail entry object. The entry's concrete type
    /// varies, so readers have to cast it.
    /// </summary>
    public class CustContactAddress
    {
        /// <summary>
        /// 客户内码
        /// </summary>
        public long CustId { set; get; }

        /// <summary>
        /// 表头内码
        /// </summary>
        public long MasterId { set; get; }

        /// <summary>
        /// 单据体，可能是联系人、地址、合并
        /// </summary>
        public object ContactItem { set; get; }
    }
}
