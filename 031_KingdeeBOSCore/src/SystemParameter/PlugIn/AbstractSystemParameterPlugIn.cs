namespace Kingdee.BOS.Core.SystemParameter.PlugIn
{
  /// <summary>
  /// 系统参数插件
  /// </summary>
  internal class AbstractSystemParameterPlugIn
  {
  }
}
