using System.Data;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 支持加密字段的数据库访问服务
    /// </summary>
    public interface IDBEncryptService
    {
        /// <summary>
        /// 批量执行更新，支持读取数据加密字段。如果出现错误，则进行全部还原
        /// 效率较下面的执行少量Insert语句效率高
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL">SQLdbId中可有@f参数OperateMode直接使用参数列表OperateModeParam OperateMode.SafeTrans</param>
        /// <param name="param">SQL的执行参数对象</param>
        int Execute(Context ctx, string strSQL, SqlParam param);

        /// <summary>
        /// 批量执行更新，支持读取数据加密字段。如果出现错误，则进行全部还原
        /// 效率较下面的执行少量Insert语句效率高
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL">SQLdbId中可有@f参数OperateMode直接使用参数列表OperateModeParam OperateMode.SafeTrans</param>
        /// <param name="paramList">SQL的执行参数对象</param>
        int Execute(Context ctx, string strSQL, List<SqlParam> paramList);

        /// <summary>
        /// 执行DataReader，可以指定哪些字段支持解密
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strSQL">SQLdbId中可有@f参数OperateMode直接使用参数列表OperateModeParam OperateMode.SafeTrans</param>
        /// <param name="paramList">执行的参数</param>
        /// <param name="encryptInfos">加密列信息</param>
        /// <returns></returns>
        IDataReader ExecuteReader(Context ctx, string strSQL, List<SqlParam> paramList, List<EncryptFieldInfo> encryptInfos);

        #region 返回动态对象
        /// <summary>
        /// 执行SQL并返回动态对象集合
        /// 为了与ExecuteDynamicObject保持一致
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strSQL">SQLdbId中可有@f参数OperateMode直接使用参数列表OperateModeParam OperateMode.SafeTrans</param>
        /// <param name="encryptInfos">是否支持字段数据解密</param>
        /// <param name="dt">实体类型，如果查找实体类型为动态对象类型</param>
        /// <param name="propertyTypeMaps">显示指定列的输出类型，如果未找到将使用默认类型</param>
        /// <param name="cmdType">SQL命令格式</param>
        /// <param name="paramList">SQL参数对象，OperateMode.SafeTrans</param>
        /// <returns></returns>
        DynamicObjectCollection ExecuteDynamicObject(Context ctx, string strSQL, IEnumerable<EncryptFieldInfo> encryptInfos, IDataEntityType dt = null, IDictionary<string, System.Type> propertyTypeMaps = null, CommandType cmdType = CommandType.Text, params SqlParam[] paramList);
        #endregion
    }
}
