using Kingdee.BOS;
using IxbeNo.MFG.SFS.Common.Core.DTO;
using System.Collections.Generic;

namespace IxbeNo.MFG.Contracts.SFS
{
    /// <summary>
    /// Barcode decoding contract, with every lookup scoped by orgId. None of these methods carry
    /// OperationContract, so they are not exposed as WCF operations. Line, equipment and process
    /// barcodes each decode to a single DTO. Material and lot barcodes decode to a list, because
    /// one barcode may match several records and callers must handle zero or many entries. The
    /// material overload with productId and outStockMaterialId, LotBarCodeExplainN with billName
    /// and materialId, and the lot overload with an mtrlId list and isFuzzy all narrow the plain
    /// lookups. Keep the overload signatures distinct when adding parameters, since callers bind to
    /// them by position.
    /// </summary>
    public interface ISFSBarCodeExplainService
    {
        /// <summary>
        /// 产线条码解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        PrdLineBarCodeDTO PrdLineBarCodeExplain(Context ctx, string barCode, long orgId);

        /// <summary>
        /// 设备条码解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        EqmBarCodeDTO EqmBarCodeExplain(Context ctx, string barCode, long orgId);

        /// <summary>
        /// 工序条码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        ProcessBarCodeDTO ProcessBarCodeExplain(Context ctx, string barCode, long orgId);

        /// <summary>
        /// 物料条码解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        List<MtrlBarCodeDTO> MtrlBarCodeExplain(Context ctx, string barCode, long orgId);

        /// <summary>
        /// 物料条码解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <param name="productId"></param>
        /// <param name="outStockMaterialId"></param>
        /// <returns></returns>
        List<MtrlBarCodeDTO> MtrlBarCodeExplain(Context ctx, string barCode, long orgId,
                                                long productId, long outStockMaterialId);

        /// <summary>
        /// 条码解析 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <param name="billName">查询表单</param>
        /// <param name="materialId"></param>
        /// <returns></returns>
        List<MtrlBarCodeDTO> LotBarCodeExplainN(Context ctx, string barCode, long orgId, string billName, long materialId);

        /// <summary>
        /// 批次解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        List<MtrlBarCodeDTO> LotBarCodeExplain(Context ctx, string barCode, long orgId);

        /// <summary>
        /// 批次解析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="orgId"></param>
        /// <param name="mtrlId"></param>
        /// <param name="isFuzzy"></param>
        /// <returns></returns>
        List<MtrlBarCodeDTO> LotBarCodeExplain(Context ctx, string barCode, long orgId, List<long> mtrlId, bool isFuzzy);
    }
}
