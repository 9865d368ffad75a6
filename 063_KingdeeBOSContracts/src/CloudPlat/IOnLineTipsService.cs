using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.OnLineTips;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.CloudPlat
{
    /// <summary>
    /// Unlike IHelpAssistantService, no member here declares OperationContract. Under WCF, a
    /// ServiceContract interface needs at least one OperationContract member before it can be
    /// hosted.
    /// </summary>
    [ServiceContract]
    [Kingdee.BOS.Rpc.RpcServiceError]
    public interface IOnLineTipsService
    {
        /// <summary>
        /// 获取OnLineTips信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formInfo"></param>
        /// <returns></returns>
        ResultInfo<List<OnlineTips>> GetOnLineTipsInfo(Context ctx, OnLineTipsFormInfo formInfo);

        /// <summary>
        /// 更新onlinetips信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        ResultInfo<List<Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsInfo>> UpdateOnLineTipsInfo(Context ctx, Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsRequestInfo request);
        /// <summary>
        /// 更新onlinetips信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        ResultInfo<List<Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsMouldInfo>> UpdateOnLineTipsMouldInfo(Context ctx, Kingdee.BOS.BusinessEntity.OnLineTips.OnLineTipsRequestInfo request);
        /// <summary>
        /// 更新DB中的onlinetips信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        ResultInfo UpdateDBOnLineTips(Context ctx);
        /// <summary>
        /// 从DB中获取onlinetips信息以及皮肤
        /// </summary>
        /// <param name="ctx"></param>
        ResultInfo<List<OnLineTipsInfo>> GetOnLineTipsInfoToDB(Context ctx, OnLineTipsRequestInfo request);
        /// <summary>
        /// 从DB中获取皮肤信息
        /// </summary>
        /// <param name="ctx"></param>
        ResultInfo<List<OnLineTipsMouldInfo>> GetOnLineTipsMouldToDB(Context ctx, OnLineTipsRequestInfo request);
        /// <summary>
        /// 获取onlinetips信息
        /// </summary>
        ResultInfo<List<long>> GetOnLineTipsId(Context ctx);
        /// <summary>
        /// 获取onlinetips皮肤信息
        /// </summary>
        ResultInfo<List<long>> GetOnLineTipsMouldId(Context ctx);
        /// <summary>
        /// 更新单条onlinetips展示或隐藏状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId">本体ID</param>
        /// <param name="isShow">是否展示</param>
        /// <returns></returns>
        ResultInfo UpdateOnlineTipsShowInfo(Context ctx, int entryId, bool isShow);

        /// <summary>
        /// 获取有配置tips的元数据ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sysobjects"></param>
        /// <returns></returns>
        List<OnlineTips> GetOnLinetTipsEntityWihtSysObjects(Context ctx, List<string> sysobjects);
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <returns></returns>
        bool IsLoadSetTipsContent(Context ctx, string formid);
        /// <param name="ctx"></param>
        /// <param name="fEntityID"></param>
        /// <returns></returns>
        OnlineTips GetOnLinetTipsWithEntityID(Context ctx, long fEntityID);
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<String> GetConfiguredFormId(Context ctx);
    }
}
