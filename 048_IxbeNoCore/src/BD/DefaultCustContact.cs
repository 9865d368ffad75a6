namespace IxbeNo.Core.BD
{
    /// <summary>
    /// 客户默认联系人
    /// </summary>
    public class DefaultCustContact
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustId { set; get; }

        /// <summary>
        /// 联系人ID
        /// </summary>
        public long ContactId { set; get; }
    }
}
