/*
 * Model of the selector-wheel control. Each setter forwards its arguments to the client control
 * through FormState.InvokeControlMethod under a method name of the same spelling. Items are given
 * either as explicit display values or as an integer range.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System.Linq;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 点选选择器控件模型类
    /// </summary>
    public class WheelSelector : Control
    {



        /// <summary>
        /// 设置清单可视项数
        /// </summary>
        /// <param name="VisibleItems">可视项数</param>
        public void SetVisibleItems(int VisibleItems)
        {
            // The count is passed through unchanged to the client.
            FormState.InvokeControlMethod(ControlAppearance, "SetVisibleItems", new object[]
                {
                    VisibleItems
                });
        }
        /// <summary>
        /// 设置当前滚轮项的坐标
        /// </summary>
        /// <param name="CurrentItem">滚轮坐标</param>
        public void SetCurrentItem(int CurrentItem)
        {
            // Sets which wheel position is selected; the value is sent as given.
            FormState.InvokeControlMethod(ControlAppearance, "SetCurrentItem", new object[] {
                    CurrentItem
                });
        }

        /// <summary>
        /// 设置滚轮面板Lable信息
        /// </summary>
        /// <param name="newLable"></param>
        public void SetLable(string newLable)
        {
            // The method name string is sent exactly as spelled here, so it must match the client
            // control's handler name.
            FormState.InvokeControlMethod(ControlAppearance, "SetLable", new object[] {
            newLable
        });
        }

        /// <summary>
        /// 设置滚轮项的显示值
        /// </summary>
        /// <param name="ItemsValue">滚轮集合</param>
        public void SetItemsValue(object[] ItemsValue)
        {
            // The array is copied into a List<object> before sending, so a null array throws on
            // ToList.
            FormState.InvokeControlMethod(ControlAppearance, "SetItemsValue", new object[] {
                ItemsValue.ToList<object>()
            });
        }

        /// <summary>
        /// 数值滚轮的设置范围,显示值是Int类型
        /// </summary>
        /// <param name="minValue">滚轮最小值</param>
        /// <param name="maxValue">滚轮最大值</param>
        public void SetItemsMinAndMaxValue(int minValue, int maxValue)
        {
            // Min and max travel as two separate arguments, in that order.
            FormState.InvokeControlMethod(ControlAppearance, "SetItemsMinAndMaxValue", new object[] {
                minValue,
                maxValue
            });
        }
      
    }
}
