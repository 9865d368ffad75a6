/*
 * Runs database-server environment checks for a data center described by an
 * AbstarctDataCenterInfo. Unlike the other health-center helpers, none of these methods takes a
 * Context. Each one gets its IDBEnviormentDetectService proxy from
 * ServiceFactory.GetDBEnviormentDetectService with an empty string, passes the data center info to
 * the same-named service method, and closes the proxy in finally. Results come back unchanged, as
 * TestResultInfo lists or ResultInfo values. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.HealthCenter;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// 数据库服务器环境检测 -ServiceHelper 类。
    /// 与 数据库服务器环境检测 的相关操作
    /// </summary>
    public class DBEnviormentDetectServiceHelper
    {
        /// <summary>
        /// 创建数据中心前根据数据中心的信息对源数据库进行环境检测
        /// </summary>
        /// <param name="dataCenter">数据中心</param>
        public static List<TestResultInfo> CheckDBServerForCreateDataCenter(AbstarctDataCenterInfo dataCenter)
        {
            // The proxy is obtained outside try, so a failure to create it propagates without a
            // CloseService call. Every method in this class keeps this order.
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Returns the service's list of TestResultInfo entries. The helper does not check
                // dataCenter for null.
                return dBEnviormentDetectService.CheckDBServerForCreateDataCenter(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 创建数据中心前根据数据中心的信息对源数据库进行日志库的检测
        /// </summary>
        /// <param name="dataCenter">数据中心</param>
        public static List<TestResultInfo> CheckDBServerForCreateLogDataCenter(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Follows the same pattern as CheckDBServerForCreateDataCenter but calls the
                // log-database check. A caller can run both checks on one dataCenter object, each
                // through its own proxy.
                return dBEnviormentDetectService.CheckDBServerForCreateLogDataCenter(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 检查数据库服务器的网络情况
        /// </summary>
        public static ResultInfo<int> CheckDBServerNetWork(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // The network check result is an int wrapped in ResultInfo<int>. The service sets
                // its meaning; it is not interpreted here.
                return dBEnviormentDetectService.CheckDBServerNetWork(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 获取数据库服务器的带宽大小
        /// </summary>
        public static ResultInfo<Int64> CheckDBServerNewWorkBandwidth(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // The bandwidth comes back as an Int64 in ResultInfo<Int64>, returned without unit
                // conversion.
                return dBEnviormentDetectService.CheckDBServerNewWorkBandwidth(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 刷新数据中心数据库中的账套方案
        /// </summary>
        public static ResultInfo PerfreshPatternFileInDBServer(AbstarctDataCenterInfo dataCenter, string pattenFileName)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // pattenFileName is passed on unchecked, so an empty or null name reaches the
                // service as given.
                return dBEnviormentDetectService.PerfreshPatternFileInDBServer(dataCenter, pattenFileName);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 检查数据库服务器的时区差异
        /// </summary>
        public static ResultInfo<int> CheckDBServerTimezone(AbstarctDataCenterInfo dataCenter, TimeSpan utcTimeOffset)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // utcTimeOffset is a TimeSpan, while GetDBServerUTCTimeoffset returns a long. The
                // helper does not convert between the two, so a caller who combines them must do
                // the conversion.
                return dBEnviormentDetectService.CheckDBServerTimezone(dataCenter, utcTimeOffset);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }
        /// <summary>
        /// 获取数据库的UTC时区差异信息
        /// </summary>
        /// <param name="dataCenter">数据中心</param>
        public static ResultInfo<long> GetDBServerUTCTimeoffset(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            { 
                return dBEnviormentDetectService.GetDBServerUTCTimeoffset(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        /// <summary>
        /// 检查Oracle数据库服务器数据库时区的差异,返回为数据库当前时间与数据库服务器当前时间的差异间隔
        /// </summary>
        public static ResultInfo<int> CheckOracleDBServerDBTimezone(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Nothing here checks which database type dataCenter uses before calling this
                // Oracle check.
                return dBEnviormentDetectService.CheckOracleDBServerDBTimezone(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        public static ResultInfo ApplyDBServerInit(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Passes dataCenter to the service's ApplyDBServerInit and returns its ResultInfo
                // unchanged.
                return dBEnviormentDetectService.ApplyDBServerInit(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        public static ResultInfo ApplyDBServerRecoverInit(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Forwards to ApplyDBServerRecoverInit in the same way. The helper enforces no
                // order between this call and ApplyDBServerInit, and each call opens its own
                // proxy.
                return dBEnviormentDetectService.ApplyDBServerRecoverInit(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

        public static ResultInfo ApplyDBServerIsNeedInit(AbstarctDataCenterInfo dataCenter)
        {
            IDBEnviormentDetectService dBEnviormentDetectService = ServiceFactory.GetDBEnviormentDetectService(string.Empty);
            try
            {
                // Returns the service's ResultInfo as is. Because no call order is enforced here,
                // a caller that needs this answer before ApplyDBServerInit must make the calls in
                // that order.
                return dBEnviormentDetectService.ApplyDBServerIsNeedInit(dataCenter);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(dBEnviormentDetectService);
            }
        }

    }
}
