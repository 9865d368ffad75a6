/*
 * Base for form metadata objects that each get a private, numbered copy of their database tables.
 * The constructor pulls the context and the DynamicMetaDataManager from the service provider. It
 * lets the manager claim a table slot and return metadata whose managed table names carry that
 * slot number, then caches the slot, the metadata and its dynamic object type. Subclasses supply
 * FormId and ManageTables, which the manager reads during the base constructor, plus the index SQL
 * for a slot.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData
{
    /// <summary>
    /// 动态元数据抽象类
    /// </summary>
    public abstract class AbstractDynamicMetaData
    {
        /// <summary>
        /// 服务上下文
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 动态元数据管理
        /// </summary>
        protected DynamicMetaDataManager Manager { get; private set; }

        /// <summary>
        /// 动态元数据表的下标位置
        /// </summary>
        public int DynamicTableIndex { get; private set; }

        /// <summary>
        /// 动态元数据
        /// </summary>
        public FormMetadata DynamicMetaData { get; private set; }

        /// <summary>
        /// 动态动态类型
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; private set; }

        /// <summary>
        /// 元数据ID
        /// </summary>
        public abstract string FormId { get; }

        /// <summary>
        /// 需维护的表
        /// </summary>
        public abstract List<string> ManageTables { get; }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="extendServiceProvider">服务上下文</param>
        public AbstractDynamicMetaData(IExtendServiceProvider extendServiceProvider)
        {
            ExtendServiceProvider = extendServiceProvider;
            Context = ExtendServiceProvider.GetService<Context>();
            Manager = ExtendServiceProvider.GetService<DynamicMetaDataManager>();
            // This reads the subclass's FormId and ManageTables before the subclass constructor
            // body runs, so those overrides must not depend on subclass state.
            DynamicMetaData = Manager.CreateDynamicMetaData(this, out int dynamicTableIndex);
            DynamicTableIndex = dynamicTableIndex;
            DynamicObjectType = DynamicMetaData.BusinessInfo.GetDynamicObjectType();

            // Runs last so overrides can read DynamicMetaData, whose table names already carry the
            // slot number.
            this.Initialize();
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        protected virtual void Initialize()
        {

        }

        /// <summary>
        /// 获取创建索引和约束的sql脚本
        /// </summary>
        public abstract List<string> AlterIndexAndConstaintSQLs(long index);
    }
}
