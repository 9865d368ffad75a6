using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BusinessFlow;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// CRM对接
    /// </summary>
    public interface ICRGaldeRo
    {
        /// <summary>
        /// 保存CRM客户编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="custInfo"></param>
        void SaveCRGaldeRoCust(Context ctx, CRGaldeRoCustInfo custInfo);

        /// <summary>
        /// 获取CRM客户编码
        /// </summary>
        /// <param name="productCode">产品编号</param>
        /// <returns></returns>
       CRGaldeRoCustInfo GetCRGaldeRoCust(Context ctx, string productCode);
    }
}
