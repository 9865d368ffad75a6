/*
 * Control models for attachment and image upload. The image control adds nothing and inherits the
 * batch upload call.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 附件控件
    /// </summary>
    public class FileUploadControl : Control
    {
        /// <summary>
        /// Asks the client-side control to run its uploadFieldBatch method through the form state.
        /// </summary>
        public void UploadFieldBatch()
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "uploadFieldBatch");
        }
    }
    /// <summary>
    /// 影像控件
    /// </summary>
    public class ImageUploadControl : FileUploadControl
    {
    }
}
