/*
 * Base installer that splits installation and uninstallation into six steps. Each step is a public
 * non-virtual method that only forwards to a matching virtual On… hook, passing itself as the
 * sender and the caller's installer argument as e. All hooks are empty by default, so a subclass
 * overrides only the steps it needs. Nothing here enforces an order; the caller decides when
 * PreInstall, Install, PostInstall and the uninstall steps run. Context is shared state set from
 * outside and is null until assigned.
 */
namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// IKDInstaller抽象类
    /// </summary>
    public abstract class AbstractKDInstaller : IKDInstaller
    {
        /// <summary>
        /// ctor
        /// </summary>
        public AbstractKDInstaller()
        {
            // GetType() returns the runtime subclass, so an instance of a subclass named SetupStep
            // starts with Name "SetupStep"; the setter can replace it later.
            this.Name = this.GetType().Name;
        }

        /// <summary>
        /// IKDInstaller上下文
        /// </summary>
        public Context Context
        {
            // There is no default value, so this stays null until the caller assigns it; hooks
            // that read it must run after that assignment.
            get;
            set;
        }

        /// <summary>
        /// IKDInstaller名称
        /// </summary>
        public virtual string Name
        {
            get;
            set;
        }



        /// <summary>
        /// 嵌套操作
        /// </summary>
        /// <param name="e"></param>
        public void PreInstall(AbstractKDInstaller e)
        {
            // The sender is always this; e is passed through unchanged and is not checked for null
            // here.
            this.OnPreInstall(this, e);
        }

        /// <summary>
        /// 嵌套操作
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnPreInstall(object s, AbstractKDInstaller e)
        {
        }

        /// <summary>
        /// 嵌套操作（主操作）
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnInstall(object s, AbstractKDInstaller e)
        {
        }

        /// <summary>
        /// 嵌套操作
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnPostInstall(object s, AbstractKDInstaller e)
        {
        }

        /// <summary>
        /// 预卸载
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnPreUnInstall(object s, AbstractKDInstaller e)
        {
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnUnInstall(object s, AbstractKDInstaller e)
        {
        }

        /// <summary>
        /// 回归卸载
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        public virtual void OnPostUnInstall(object s, AbstractKDInstaller e)
        {
        }



        /// <summary>
        /// 嵌套操作（主操作）
        /// </summary>
        /// <param name="e"></param>
        public void Install(AbstractKDInstaller e)
        {
            // The wrapper itself is not virtual, so overriding OnInstall is the only way to change
            // this step.
            this.OnInstall(this, e);
        }

        /// <summary>
        /// 嵌套操作
        /// </summary>
        /// <param name="e"></param>
        public void PostInstall(AbstractKDInstaller e)
        {
            this.OnPostInstall(this, e);
        }

        /// <summary>
        /// 预卸载
        /// </summary>
        /// <param name="e"></param>
        public void PreUnInstall(AbstractKDInstaller e)
        {
            // The uninstall wrappers mirror the install ones and share the same empty-hook
            // defaults.
            this.OnPreUnInstall(this, e);
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="e"></param>
        public void UnInstall(AbstractKDInstaller e)
        {
            this.OnUnInstall(this, e);
        }

        /// <summary>
        /// 回归卸载
        /// </summary>
        /// <param name="e"></param>
        public void PostUnInstall(AbstractKDInstaller e)
        {
            this.OnPostUnInstall(this, e);
        }
    }
}
