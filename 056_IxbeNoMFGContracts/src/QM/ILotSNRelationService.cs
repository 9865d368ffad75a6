using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.QM
{
    /// <summary>
    /// 批序号关系取值服务
    /// </summary>
    public interface ILotSNRelationService
    {
        /// <summary>
        /// 根据来源单据信息获取序列号信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据Id</param>
        /// <param name="selectedRow">源头单据选中行</param>
        /// <returns>Tuple&lt; 序列号明细数据 List&lt; 单据体信息,序列号信息&gt; ,主物料所有可用序列号数量 long&gt;
        /// </returns>
        Tuple<List<DynamicObject>, long> GetLotSNRBySrcBillInfo(Context ctx, string srcBillFormId, long srcEntryId, ListSelectedRow selectedRow);



        /// <summary>
        /// 根据来源单据信息获取序列号信息，这个返回为了获取关联序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据Id</param>
        /// <param name="selectedRow">源头单据选中行</param>
        /// <returns>Tuple&lt; 序列号明细数据 List&lt; 单据体信息,序列号信息&gt; ,关联序列号内码 List&lt;long&gt;&gt;
        /// </returns>
        Tuple<List<DynamicObject>, List<long>> GetLotSNRBySrcBillInfos(Context ctx, string srcBillFormId, long srcEntryId, ListSelectedRow selectedRow);

        /// <summary>
        /// 检查序列号是否存在且状态是否正确
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="serialIds">序列号内码</param>
        /// <returns></returns>
        DynamicObjectCollection CheckMSNVal(Context ctx, List<long> serialIds);

        /// <summary>
        /// 检查序列号是否存在且状态是否正确
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="serialNos">序列号编码</param>
        /// <param name="materialIds">物料ID</param>
        /// <returns></returns>
        DynamicObjectCollection CheckMSNVal(Context ctx, List<string> serialNos, List<long> materialIds);

        /// <summary>
        /// 检查序列号是否存在且状态是否正确
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="serialIds">序列号内码</param>
        /// <returns></returns>
        DynamicObjectCollection CheckSSNVal(Context ctx, List<long> serialIds);


        /// <summary>
        /// 根据物料内码获取BOM明细，为了卡控按序列号批检验
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bomId">bomID</param>
        /// <returns></returns>
        DynamicObjectCollection GetBomMaterial(Context ctx, List<long> bomId);


        /// <summary>
        /// 获取源头单据信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBILLNO">单据编号</param>
        /// <returns></returns>
        long GetSRCBillInfo(Context ctx, string srcBILLNO);

        /// <summary>
        /// 获取高版本的BOM号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="materialId"></param>
        /// <param name="useOrgId"></param>
        /// <returns></returns>
        DynamicObjectCollection GetHighBomVersionID(Context ctx, long materialId, long useOrgId);

        /// <summary>
        /// 获取子项物料的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="materialId">主物料Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        List<long> GetSubMaterialSerialIds(Context ctx, string srcBillFormId, long materialId, long srcEntryId);


        /// <summary>
        /// 获取子项物料的批号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="materialId">主物料Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        List<long> GetSubMaterialLotIds(Context ctx, string srcBillFormId, long materialId, long srcEntryId);

        /// <summary>
        /// 获取子项物料的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        List<long> GetSrcProductSerialIds(Context ctx, string srcBillFormId, long srcEntryId);

        /// <summary>
        /// 获取子项物料的序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        List<string> GetSrcProductSerialNos(Context ctx, string srcBillFormId, long srcEntryId);

        /// <summary>
        /// 获取子项物料的批号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        List<long> GetSrcProductLotIds(Context ctx, string srcBillFormId, long srcEntryId);

        /// <summary>
        /// 获取子项物料Ids
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcBillFormId">源头单据Id</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <param name="type">分录</param>
        /// <returns></returns>
        List<long> GetSubMaterialIds(Context ctx, string srcBillFormId, long srcEntryId, string type);

        /// <summary>
        /// 获取采购类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="srcEntryId">源头单据明细内码</param>
        /// <returns></returns>
        string GetSRCPurType(Context ctx, long srcEntryId);


        /// <summary>
        /// 获取物料序列号，为了小于唯一检查卡控
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="masterIds">序列号内码</param>
        /// <param name="stockOrgIds">库存组织Id</param>
        /// <returns></returns>
        DynamicObjectCollection GetSerialInfoFromSerialQuery(Context ctx, List<long> masterIds, List<long> stockOrgIds);


        /// <summary>
        /// 批量删除序列号
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delSnInfo">序列号信息</param>
        /// <param name="entryIds">明细Id</param>
        /// <param name="orgId">组织Id</param>
        void DeleteSerialsFromSNMaster(Context ctx, Dictionary<long, List<string>> delSnInfo, List<long> entryIds, long orgId);

        /// <summary>
        /// 删除序列号追溯信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delSnInfo">序列号信息</param>
        /// <param name="entryIds">明细Id</param>
        /// <param name="orgId">组织Id</param>
        void DeleteSerialsFromPRDSNTrace(Context ctx, Dictionary<long, List<string>> delSnInfo, List<long> entryIds, long orgId);

        /// <summary>
        /// 根据来源单据获取对应的序列号内码，加入组织导致不知道，只能先查了
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="fids">单据内码</param>
        /// <returns></returns>
        DynamicObjectCollection GetBillSerialIds(Context ctx, List<long> fids);

        /// <summary>
        /// 获取可以删除的序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="snIds">序列号内码</param>
        /// <param name="deleteEntryIds">要删除的检验单明细id</param>
        /// <returns></returns>
        List<long> GetCanDeleteSerialsForSnMaster(Context ctx, List<long> snIds, List<long> deleteEntryIds);

        /// <summary>
        /// 根据序列号内码在序列号跟踪表中获取需要取消的序列号内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="snIds"></param>
        /// <param name="deleteEntryIds"></param>
        /// <returns></returns>
        List<long> GetCanDeleteSerialsForSnTrace(Context ctx, List<long> snIds, List<long> deleteEntryIds);


        /// <summary>
        /// 删除追溯信息(序列号,没保存，关闭单据调用)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delSnInfo">序列号信息</param>
        /// <param name="orgId">组织Id</param>
        void DeleteSerialsFromPRDSNTraceForNoSaveClose(Context ctx, Dictionary<long, List<string>> delSnInfo, long orgId);


        /// <summary>
        /// 批量删除序列号(序列号,没保存，关闭单据调用)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="delSnInfo">序列号信息</param>
        /// <param name="orgId">组织Id</param>
        void DeleteSerialsFromSNMasterForNoSaveClose(Context ctx, Dictionary<long, List<string>> delSnInfo, long orgId);

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="masterId">序列号内码</param>
        /// <param name="snNumbers">序列号编码集合</param>
        /// <returns></returns>
        DynamicObjectCollection GetSerialIdFromSerialQuery(Context ctx, long masterId, List<string> snNumbers);
    }

}
