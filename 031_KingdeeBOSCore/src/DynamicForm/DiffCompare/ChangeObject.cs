using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    /// <summary>
    /// 更改的对象（抽象类，实体对象之间比较的结果集）
    /// </summary>
    public abstract class ChangeObject
    { 

    }

    /// <summary>
    /// 新增的对象（原实体对象不存在，比较后进行新增）
    /// </summary>
    public class AddChangeObject : ChangeObject
    {
        /// <summary>
        /// 构造函数，根据当前实体创建变更对象
        /// </summary>
        /// <param name="currentDataEntity">当前数据实体 </param>
        public AddChangeObject(DynamicObject currentDataEntity)
        {
            // A row that exists only in the current list. There is no base row.
            CurrentDataEntity = currentDataEntity;
        }

        /// <summary>
        /// 当前数据实体
        /// </summary>
        public DynamicObject CurrentDataEntity { get; private set; }
    }

    /// <summary>
    /// 删除的对象（原实体存在，比较后删除）
    /// </summary>
    public class DeleteChangeObject : ChangeObject
    {
        /// <summary>
        /// 构造函数，根据当前实体创建变更对象
        /// </summary>
        /// <param name="baseDataEntity">基础数据实体，比较的基准对象</param>
        public DeleteChangeObject(DynamicObject baseDataEntity)
        {
            // A row that exists only in the base list. There is no current row.
            BaseDataEntity = baseDataEntity;
        }

        /// <summary>
        /// 基础数据实体
        /// </summary>
        public DynamicObject BaseDataEntity { get; private set; }
    }
}
