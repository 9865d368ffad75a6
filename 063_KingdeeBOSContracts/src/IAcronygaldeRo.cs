using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 多级条码-生成助记码服务类
    /// </summary>
    public interface IAcronygaldeRo
    {
        /// <summary>
        /// 获取多级条码-易混字符集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        DynamicObjectCollection GetUncommonCharacter(Context ctx);
    }
}
