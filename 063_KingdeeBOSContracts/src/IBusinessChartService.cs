using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.CommonFilter;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 业务图表定义
    /// </summary>
    public interface IBusinessChartService
    {
        /// <summary>
        /// 获取当前可设置的最小“显示次序”值
        /// </summary>

        int GetMinChartDisplayIndex(Context ctx);

        /// <summary>
        /// 获取当前用户设置的图表
        /// </summary>        
        /// <param name="ctx"></param>
        /// <returns></returns>
        DynamicObjectCollection GetCurrentUserBusinessChartList(Context ctx);

        /// <summary>
        /// 拷贝所有系统默认图表到当前用户
        /// </summary>
        /// <param name="ctx"></param>
        OperationResult CopyBusinessChartForUser(Context ctx, bool isCopyEnyway = false);

        /// <summary>
        /// 根据业务图表动态对象获取图表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj">数据库的业务图表动态对象 </param>
        /// <returns></returns>
        JSONObject GetBusinessChartData(Context ctx, DynamicObject businessChartObj, FormMetadata formMetadata = null);


        /// <summary>
        /// 根据业务图表动态对象和过滤方案获取图表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        JSONObject GetBusinessChartData(Context ctx, DynamicObject businessChartObj, FilterObject filterObject, FormMetadata formMetadata = null);

        /// <summary>
        /// 根据业务图表动态对象获取构建的过滤约束sql
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <returns></returns>
        string GetFilterString(Context ctx, DynamicObject businessChartObj);


        /// <summary>
        /// 根据业务图表动态对象和过滤方案获取构建的过滤约束sql
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessChartObj"></param>
        /// <param name="filterObject"></param>
        /// <returns></returns>
        string GetFilterString(Context ctx, DynamicObject businessChartObj, FilterObject filterObject);

        /// <summary>
        /// 判断当前存在相同业务图表名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="chartName"></param>
        /// <param name="pkid"></param>
        /// <returns></returns>
        bool IsExistsSameName(Context ctx, string chartName, string pkid = null);

    }



}
