namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 控件实际值更新时的事件参数类
    /// </summary>
    public class BeforeUpdateValueEventArgs
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="key">值对应的属性标识</param>
        /// <param name="value">新值</param>
        /// <param name="row">数据行</param>
        /// <remarks>值对应的属性可以是实体属性或控件的自定义属性或控件本身的某种属性(TextBoxAttribute的某值)</remarks>
        public BeforeUpdateValueEventArgs(string key, object value, int row)
        {
            // FlexKey stays null with this overload.
            Key = key;
            Value = value;
            Row = row;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="key">值对应的属性标识</param>
        /// <param name="value">新值</param>
        /// <param name="row">数据行</param>
        /// <remarks>值对应的属性可以是实体属性或控件的自定义属性或控件本身的某种属性(TextBoxAttribute的某值)</remarks>
        public BeforeUpdateValueEventArgs(string key, string flexKey, object value, int row)
        {
            // Value is settable so that handlers can replace the value before it is written, and
            // Cancel skips the default update.
            Key = key;
            Value = value;
            Row = row;
            FlexKey = flexKey;
        }

        /// <summary>
        /// 是否拦截默认实现
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 属性标识
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// 辅助资料标识
        /// </summary>
        public string FlexKey { get; set; }
    }
}
