/*
 * Gives BOM expansion plug-ins a base class that implements IBomExpandServicePlugIn with empty
 * virtual hooks, so a subclass overrides only the events it needs. The hooks are before and after
 * a BOM expand, and when an expansion task is created or completed. Context and BomExpandOption
 * have private setters, so a subclass can read them but not replace them.
 */
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn
{
    public abstract class AbstractBomExpandServicePlugIn : IBomExpandServicePlugIn
    {
        public Kingdee.BOS.Context Context
        {
            get;
            private set;
        }

        public IxbeNo.Core.MFG.ENG.ParamOption.SqlBomExpandOption BomExpandOption
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets both properties in one call, and it is the only member of this class that writes
        /// them.
        /// </summary>
        private void SetContext(Kingdee.BOS.Context ctx,
                IxbeNo.Core.MFG.ENG.ParamOption.SqlBomExpandOption option)
        {
            this.Context = ctx;
            this.BomExpandOption = option;
        }

        /// <summary>
        /// 在Bom展开前事件
        /// </summary>
        public virtual void BeforeExpandBom(BomExpandEventArgs e)
        {
            
        }

        /// <summary>
        /// 在BOM展开后事件
        /// </summary>
        public virtual void AfterExpandBom(BomExpandEventArgs e)
        {
           
        }

        /// <summary>
        /// BOM展开任务已完成
        /// </summary>
        public virtual void BomExpandTaskCompleted(BomExpandTaskEventArgs e)
        {
            

        }

        /// <summary>
        /// BOM展开任务已创建
        /// </summary>
        public virtual void BomExpandTaskCreated(BomExpandTaskCreatedEventArgs e)
        {
            
        }
    }
}
