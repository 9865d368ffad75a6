using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Operation log contract. Apart from ServiceContract, it marks no member with
    /// OperationContract. Per its own comments, BatchWriteLogNoCathException catches its own errors
    /// and records them in DBErrorLog instead of raising them, while the other write methods carry
    /// no such note. In GetLoginfo and GetLogCount, isLogDB chooses between the dedicated log
    /// database and the login account-set database.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ILogService
    {
        /// <summary>
        /// 如果需要写两次日志，请考虑使用
        /// <see cref="BatchWriteLog"/>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="logObject"></param>
        void WriteLog(Context ctx, LogObject logObject);

        /// <summary>
        ///批量写入日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="logObjects"></param>
        void BatchWriteLog(Context ctx, List<LogObject> logObjects);

        /// <summary>
        ///批量写入日志
        ///该接口自己进行异常捕获并写入DBErrorLog
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="logObjects"></param>
        void BatchWriteLogNoCathException(Context ctx, List<LogObject> logObjects);

        /// <summary>
        /// 备份查询数据库
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <returns>备份的结果信息</returns>
        BackupResult BackupLog(Context ctx);

        /// <summary>
        /// 当前账套下是否有日志记录
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="operateName">业务操作名称</param>
        /// <returns>存在(返回true，不存在返回false)</returns>
        bool HasOperateLog(Context ctx, string operateName);

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="isLogDB">是否查询日志库专有数据库,false为登陆账套数据库</param> 
        /// <param name="strWhere">where参数sql</param>
        /// <param name="strOrderBy">排序字段sql</param>
        /// <returns>查询结果</returns>
        List<DynamicObject> GetLoginfo(Context ctx, bool isLogDB, string strWhere = "", string strOrderBy = "");

        /// <summary>
        /// 获取日志汇总条数
        /// </summary>
        /// <param name="ctx">当前用户上下文环境</param>
        /// <param name="isLogDB">是否查询日志库专有数据库,false为登陆账套数据库</param>
        /// <param name="strWhere">where参数sql</param>
        /// <param name="strOrderBy">排序字段sql</param>
        /// <returns></returns>
        int GetLogCount(Context ctx, bool isLogDB, string strWhere = "",string strOrderBy = "");

        /// <summary>
        /// 获取当前系统的日志归档规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        OperateLogRule GetOperateLogRule(Context ctx);
    }
}
