/*
 * Base class for base-data form plug-ins. It adds no members of its own, inheriting every bill
 * plug-in event and declaring the base view and model plug-in interfaces.
 */
using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Core.Base.PlugIn
{
    /// <summary>
    /// 基础资料界面插件的抽象类
    /// 基础资料界面的插件建议都继承此类
    /// 可以重写基类（AbstractBillPlugIn）里的事件，调用其他方法
    /// </summary>
    public abstract class AbstractBasePlugIn : AbstractBillPlugIn, IBaseViewPlugIn, IBaseModelPlugIn
    {

        #region 构造函数     
        protected AbstractBasePlugIn()
            : base()
        {
        }
        #endregion

    }
}
