/*
 * Model of the date-wheel control. Its two setters each send the year range bound to the client
 * control through FormState.InvokeControlMethod.
 */
namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 点选日期滚轮控件模型类
    /// </summary>
    public class WheelDate : Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control
    {
        /// <summary>
        /// 设置滚轮起始年份
        /// </summary>
        /// <param name="startYear">起始年份</param>
        public void SetStartYear(int startYear)
        {
            // The year is boxed into a one-element argument array. Each bound is its own client
            // call.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetStartYear", new object[]
            {
                startYear
            });
        }

        /// <summary>
        /// 设置滚轮终止年份
        /// </summary>
        /// <param name="endYear">终止年份</param>
        public void SetEndYear(int endYear)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetEndYear", new object[]
            {
                endYear
            });
        }
    }
}
