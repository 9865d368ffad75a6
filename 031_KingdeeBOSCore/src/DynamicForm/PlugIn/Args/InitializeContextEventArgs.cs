using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args {
    /// <summary>
    /// 保存时上下文初始化事件参数
    /// </summary>
    public class InitializeContextEventArgs : EventArgs {
        /// <summary>
        /// 是否批量处理
        /// 默认false，影响初始化上下文
        /// </summary>
        public bool RequestBatchProcess {
            get;
            set;
        }
        /// <summary>
        /// 初始化上下文事件参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fullBusinessInfo">最终业务元数据</param>
        /// <param name="info">业务元数据</param>
        /// <param name="formBusinessService">服务接口</param>
        /// <param name="option">操作选项</param>
        public InitializeContextEventArgs(Context ctx, BusinessInfo fullBusinessInfo, BusinessInfo info,
            FormBusinessService formBusinessService, OperateOption option) {
            this.Context = ctx;
            this.Option = option;
            this.BusinessInfo = info;
            this.FullBusinessInfo = fullBusinessInfo;
            this.FormBusinessService = formBusinessService;
            // Explicitly false so single-record processing is used unless a handler asks for batch
            // processing.
            this.RequestBatchProcess = false;
        }
        /// <summary>
        /// 初始化上下文事件参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fullBusinessInfo">最终业务元数据</param>
        /// <param name="info">业务元数据</param>
        /// <param name="formBusinessService">服务接口</param>
        /// <param name="option">操作选项</param>
        /// <param name="formOperation">窗体操作</param>
        public InitializeContextEventArgs(Context ctx, BusinessInfo fullBusinessInfo, BusinessInfo info,
            FormBusinessService formBusinessService, OperateOption option, FormOperation formOperation)
            : this(ctx, fullBusinessInfo, info, formBusinessService, option) {
            // FormOperation stays null when the shorter constructor is used, so handlers must
            // allow for its absence.
            this.FormOperation = formOperation;
        }
        /// <summary>
        /// 窗体操作
        /// </summary>
        public FormOperation FormOperation {
            get;
            private set;
        }
        /// <summary>
        /// 实体的最终业务元数据
        /// </summary>
        public BusinessInfo FullBusinessInfo {
            get;
            private set;
        }
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context {
            get;
            private set;
        }
        /// <summary>
        /// 实体的业务元数据
        /// </summary>
        public BusinessInfo BusinessInfo {
            get;
            private set;
        }
        /// <summary>
        /// 业务接口
        /// </summary>
        public FormBusinessService FormBusinessService {
            get;
            private set;
        }
        /// <summary>
        /// 服务接口的操作选项
        /// </summary>
        public OperateOption Option {
            get;
            private set;
        }
    }
}
