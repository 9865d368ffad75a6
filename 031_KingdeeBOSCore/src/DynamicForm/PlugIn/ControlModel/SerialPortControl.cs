/*
 * Lets a form plug-in drive a serial port on the client. Each method either forwards its arguments
 * through InvokeControlMethod under the same method name or sets a custom property, so the work
 * happens on the client side. Init with a KDSerialPortConfig is the first call to make, and Close
 * ends the session.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class SerialPortControl : Control
    {
        /// <summary>
        /// 初始化串口
        /// </summary>
        public void Init(KDSerialPortConfig config)
        {
            this.InvokeControlMethod("Init", new object[] { config });
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            this.InvokeControlMethod("Close", null);
        }

        /// <summary>
        /// 串口写入字符串
        /// </summary>
        public void WriteLine(string value)
        {
            this.InvokeControlMethod("WriteLine", new object[] { value });

        }

        /// <summary>
        /// 串口写入字节
        /// </summary>
        public void WriteBytes(string base64str, int offset, int count)
        {
            // Bytes travel as a Base64 string, and offset and count are passed on unchanged
            // without being checked here.
            this.InvokeControlMethod("WriteBytes", new object[] { base64str, offset, count });

        }

        /// <summary>
        /// 串口写入字字符
        /// </summary>
        public void WriteChars(char[] value, int offset, int count)
        {
            this.InvokeControlMethod("WriteChars", new object[] { value, offset, count });

        }


        /// <summary>
        /// 设置前端有收到消息后是否触发后台BeforeUpdateValue,AfterUpdateValue事件，默认为false
        /// </summary>
        /// <param name="allow">是否允许触发</param>
        public void SetAllowFireEvtBack(bool allow)
        {
            // Stored as the custom property "allowFireEvtBack" rather than sent as a method call,
            // so it sets a flag on the control instead of running an action.
            base.SetCustomPropertyValue("allowFireEvtBack", allow);
        }

    }
}
