using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// 检测数据库服务器环境服务接口
    /// </summary>
    public interface IDBEnviormentDetectService
    {
        #region 数据库服务区检测
        /// <summary>
        ///  检测数据库服务器空间
        /// </summary>
        /// <param name="dataCenter">数据中心数据库连接信息</param>
        List<TestResultInfo> CheckDBServerForCreateDataCenter(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 检测日志数据库服务器空间
        /// </summary>
        /// <param name="logDataCenter">日志数据中心数据库连接信息</param>
        List<TestResultInfo> CheckDBServerForCreateLogDataCenter(AbstarctDataCenterInfo logDataCenter);

        /// <summary>
        /// 检测数据库服务器网络
        /// </summary>
        /// <param name="dataCenter">数据中心数据库连接信息</param>
        /// <returns>ping值</returns>
        ResultInfo<int> CheckDBServerNetWork( AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 检查服务器带宽
        /// </summary>
        /// <param name="dataCenter">数据库中心</param>
        /// <returns>网络带宽</returns>
        ResultInfo<long> CheckDBServerNewWorkBandwidth(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 刷新数据库的模板文件
        /// </summary>
        /// <param name="dataCenter">数据库中心</param>
        ResultInfo PerfreshPatternFileInDBServer(AbstarctDataCenterInfo dataCenter, string pattenFileName);

        /// <summary>
        /// 检查服务器时区
        /// </summary>
        ResultInfo<int> CheckDBServerTimezone(AbstarctDataCenterInfo dataCenter, TimeSpan utcTimeOffset);

        /// <summary>
        /// 获取服务器时区
        /// </summary>
        ResultInfo<long> GetDBServerUTCTimeoffset(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 检查ORACLE服务器时间戳
        /// </summary>
        ResultInfo<int> CheckOracleDBServerDBTimezone(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 应用数据库初始化表
        /// </summary>
        ResultInfo ApplyDBServerInit(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 应用数据库初初始化表
        /// </summary>
        ResultInfo ApplyDBServerRecoverInit(AbstarctDataCenterInfo dataCenter);

        /// <summary>
        /// 新建设践行应用数据库初始化表
        /// </summary>
        ResultInfo ApplyDBServerIsNeedInit(AbstarctDataCenterInfo dataCenter);

        #endregion
    }
}
