namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 设置之变量值出来或者管理委托(引用形式)
    /// </summary>
    /// <param name="key">变量名</param>
    /// <param name="value">变量值</param>
    /// <returns>成功TRUE，失败FALSE</returns>
    public delegate bool TryGetValueHandler(string key, out object value);

    /// <summary>
    /// 设置变量值处理管理委托（引用形式）
    /// </summary>
    /// <param name="key">变量名</param>
    /// <param name="newValue">变量新值</param>
    /// <returns>成功TRUE，失败FALSE</returns>
    public delegate bool TrySetValueHandler(string key, object newValue);
}
