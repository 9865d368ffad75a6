namespace Kingdee.BOS
{
  /// <summary>
  /// K3 产品全局信息。包括版本、命名等
  /// </summary>
  public static class K3ProductInfo
  {
    /// <summary>
    /// 产品当前版本
    /// </summary>
    public static string CurrentK3ProductVersion
    {
      // Fixed text in the same three-part form as TargetProductVersion, for example "1.00.03".
      get { return "1.00.03"; }
    }

    /// <summary>
    /// 开始计数版本号
    /// </summary>
    public static string K3ProductBeginVersion
    {
      get { return "1.00.01"; }
    }
  }
}
