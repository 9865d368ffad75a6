using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BaseData
{
    /// <summary>
    /// Operation run on base data when it is saved. Number and name identify the operation, and
    /// Execute handles every object in dyObjs in one call.
    /// </summary>
    public interface IBaseDataFormOperation
    {
        /// <summary>
        /// 取出操作编码
        /// </summary>
        /// <returns></returns>
        string GetOperationNumber();
        /// <summary>
        /// 获取操作名称
        /// </summary>
        /// <returns></returns>
        string GetOperationName();
        /// <summary>
        /// 基础资料保存时候的操作，
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseBusinessInfo"></param>
        /// <param name="dyObjs"></param>
        ResultInfo<OperationResult> Execute(Context ctx, BusinessInfo baseBusinessInfo, DynamicObject[] dyObjs);
    }
}
