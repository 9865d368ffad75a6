/*
 * Declares contracts for controls set up from a JSON config and exposing their underlying control.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public interface IKDControl
    {

        /// <summary>
        /// 加载子表单的一些基础数据
        /// </summary>
        void LoadSubConfig(JSONObject config);

        /// <summary>
        /// 获得本身的控件实例
        /// </summary>
        Control GetControl();


        LocaleValue LocalText
        {
            get;
            set;
        }

    }

    public interface IKDRepositoryControl : IKDControl
    {
        /// <summary>
        /// This has the same parameters as IKDControl.GetControl but returns IComponent, so an
        /// implementer must supply both, at least one explicitly.
        /// </summary>
        System.ComponentModel.IComponent GetControl();
    }
}
