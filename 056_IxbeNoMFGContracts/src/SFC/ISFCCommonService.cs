using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.SFC.ParamOption;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core.NetworkCtrl;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// IsSelectHMIParm takes a user id, a form id and a button name, and returns a yes or no for
    /// that combination. GetAllMoBillType defaults its filter to an empty string, so omitting the
    /// filter sends that empty value.
    /// </summary>
    public interface ISFCCommonService
    {
        /// <summary>
        /// 批量判断汇报内部工序是否为返工生产任务
        /// </summary>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsReworkMO(Context ctx, long rptBillEntryId);

        /// <summary>
        /// 判断是否最后一道汇报工序
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptBillEntryId"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsLastOper(Context ctx, long rptBillEntryId);


        /// <summary>
        /// userID is passed as a string, while the other operations here pass ids as long.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsSelectHMIParm(Context ctx, string userID, string formId, string buttonName);

        /// <summary>
        /// 获取特性规格公式 结果值
        /// </summary>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string GetSpecResult(Context ctx, string key, string kdCText);

        /// <summary>
        ///  获取所有未过账的生产订单类型
        /// </summary>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Dictionary<string, DynamicObject> GetAllMoBillType(Context ctx, string filter = "");

        #region Schedule
        /// <summary>
        /// 启动排程计算服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="interId">主表内码</param>
        /// <param name="scheduleName">排程配置名称</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        NetworkCtrlResult StartScheduleNetCtrl(Context ctx, string interId, string scheduleName);

        /// <summary>
        /// 清除结果并启动排程计算服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="interId">主表内码</param>
        /// <param name="scheduleName">排程配置名称</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        NetworkCtrlResult ClearAndStartScheduleNetCtrl(Context ctx, string interId, string scheduleName);

        #endregion

        /// <summary>
        /// 获取指定日期时令信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="timeZoneSettings"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<SFCTimeZoneField> GetTimeZoneField(Context ctx, List<SFCTimeZoneSetting> timeZoneSettings, DateTime day);

        /// <summary>
        /// 工序转线边退料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlEntryIds"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void GenMtrlReturnBills(Context ctx, List<long> mtrlEntryIds);

        /// <summary>
        /// 获取需要扣减的时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="pauseDateList"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        double CalculateNeedDeducTime(Context ctx, CalendarParameter param, DateTime startTime, DateTime endTime, List<Tuple<DateTime, DateTime>> pauseDateList = null);

    }
}
