/*
 * Bundles the field keys and entry-row indices a caller uses to locate a bill's stock
 * organization, owner, owner type, business type and supply organization, all set in one step by
 * the constructor.
 */
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.SCM.Args
{
    public class OwnerDefValueArgs
    {
        /// <summary>
        ///  业务主体类型标识    
        /// </summary>
        public string StockOrgKey { get; set; }
        /// <summary>
        /// 业务主体类型标识所处分录行  
        /// </summary>
        public int StockOrgRowIndex { get; set; }
        /// <summary>
        /// 业务主体标识
        /// </summary>
        public string OwnerIdKey { get; set; }
        /// <summary>
        /// 业务主体标识所处单据分录 
        /// </summary>
        public int OwnerIdRowIndex { get; set; }
        /// <summary>
        /// 货权类型  
        /// </summary>
        public string OwnerTypeKey { get; set; }
        /// <summary>
        /// 单据业务类型
        /// </summary>
        public string BusinessTypeKey { get; set; }
        /// <summary>
        /// 供货组织标识
        /// </summary>
        public string SupplyOrgKey { get; set; }
        /// <summary>
        /// This is the only constructor, so every instance must be given the first six values.
        /// Omitting the last argument leaves SupplyOrgKey as an empty string rather than null. The
        /// setters stay public, so callers may still change any value afterwards.
        /// </summary>
        public OwnerDefValueArgs(string _stockOrgKey,int _stockOrgRowIndex,string _ownerIdKey,int _ownerIdRowIndex,string _ownerTypeKey,string _businessTypeKey,string _supplyOrgKey="")
        {
            this.StockOrgKey = _stockOrgKey;
            this.StockOrgRowIndex = _stockOrgRowIndex;
            this.OwnerIdKey = _ownerIdKey;
            this.OwnerIdRowIndex = _ownerIdRowIndex;
            this.OwnerTypeKey = _ownerTypeKey;
            this.BusinessTypeKey = _businessTypeKey;
            this.SupplyOrgKey = _supplyOrgKey;
        }
    }
}
