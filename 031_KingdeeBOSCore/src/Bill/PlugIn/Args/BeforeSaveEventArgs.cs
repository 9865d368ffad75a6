/*
 * Carries the data entities about to be saved and an optional operate option to a before-save
 * handler. A handler can stop the save with Cancel or set ignoreWarning. The entities and the
 * option can be set only through the constructors.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    public class BeforeSaveEventArgs : OperationEventArgs
    {
        /// <summary>
        /// With this constructor OperateOption stays null.
        /// </summary>
        public BeforeSaveEventArgs(DynamicObject[] obj)
        {
            this.DynamicObjects = obj;
        }

        /// <param name="obj">数据体</param>
        /// <param name="operateOption">操作选项，通过exteOpetion接口加入自定义选项</param>
        public BeforeSaveEventArgs(DynamicObject[] obj, OperateOption operateOption): this(obj)
        {
            // The chained one-argument constructor has already stored the entities, so this
            // constructor only adds the option.
            this.OperateOption = operateOption;
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

        /// <summary>
        /// 要保存的数据实体
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 是否忽略警告
        /// </summary>
        public bool ignoreWarning { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption OperateOption { get; private set; }
    }
}
