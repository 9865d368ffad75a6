/*
 * Runs an upgrade plug-in's pre-upgrade check. DoBeforeUpgrade builds a fresh argument holding the
 * context and an empty result list, stores it, hands it to the abstract OnBeforeUpgrade, and then
 * returns it. The subclass reports through Result: it adds items, and setting IsCancelled on the
 * result makes the argument report cancellation.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Install
{
    /// <summary>
    /// 升级中间件类插件
    /// </summary>
    public abstract class AbstractUpgradePlugIn : IUpgradePlugIn
    {


        /// <summary>
        /// 升级前执行插件
        /// </summary>
        public abstract void OnBeforeUpgrade(AbstractUpgradePlugIn plugIn, UpgradePlugInEventArg e);

        public UpgradePlugInEventArg BeforeUpgradeEventArg { get; private set; }

        /// <summary>
        /// Each call replaces the stored argument, so BeforeUpgradeEventArg reflects only the
        /// latest run.
        /// </summary>
        public UpgradePlugInEventArg DoBeforeUpgrade(Context ctx)
        {
            BeforeUpgradeEventArg = new UpgradePlugInEventArg
            {
                Ctx = ctx,
                Result = new UpgradeValidateResult
                {
                    Items = new List<UpgradeVaildateResultItem>()
                }
            };

            // The plug-in passes itself as well as the argument, so the override sees the same
            // instance it runs on.
            this.OnBeforeUpgrade(this, BeforeUpgradeEventArg);
            return BeforeUpgradeEventArg;
        }
    }

    public class UpgradePlugInEventArg
    {
        public UpgradePlugInEventArg()
        {
            // Results are shown unless the plug-in turns this off.
            this.IsShowResult = true;
        }
        public Context Ctx { get; set; }

        public bool IsShowResult { get; set; }

        /// <summary>
        /// 是否取消继续运行
        /// </summary>
        public bool IsCancelled
        {
            // A missing Result counts as not cancelled instead of throwing.
            get { return Result != null && Result.IsCancelled; }
        }

        public UpgradeValidateResult Result { get; set; }
    }

    public class UpgradeVaildateResultItem
    {

        public ResultItemType Type { get; set; }

        /// <summary>
        /// 主题（显示在树的节点上）
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 描述（鼠标Tooltip）
        /// </summary>
        public string Description { get; set; }
    }

    public class UpgradeValidateResult : UpgradeVaildateResultItem
    {


        /// <summary>
        /// 是否取消继续运行
        /// </summary>
        public bool IsCancelled { get; set; }

        public List<UpgradeVaildateResultItem> Items { get; set; }
    }
}
