/*
 * Base for config models. Subclasses must supply cloning, XML translation, defaults and copying
 * from another model. InstallManager does nothing and GetID returns null unless overridden.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI
{
    public abstract class AbstractConfigModel : IConfigModel
    {

        public abstract object Clone();

        public virtual void InstallManager(PrintJobConfig manager)
        {
        }

        public virtual string GetID()
        {
            return null;
        }

        public abstract IXmlTranslate CreateXmlTrans();

        public abstract void SetDefault();

        public abstract void Set(IConfigModel from);
    }
}
