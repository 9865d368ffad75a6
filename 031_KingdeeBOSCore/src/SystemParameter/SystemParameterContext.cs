namespace Kingdee.BOS.Core.SystemParameter
{
  /// <summary>
  /// Holds the organization, account book and accounting policy that a parameter form is opened
  /// for.
  /// </summary>
  public class SystemParameterContext
  {
    /// <summary>
    /// 组织ID
    /// </summary>
    public long OrgId { get; set; }

    /// <summary>
    /// 组织名称
    /// </summary>
    public string OrgName { get; set; }

    /// <summary>
    /// 账簿ID
    /// </summary>
    public long AcctBookId { get; set; }

    /// <summary>
    /// 账簿名称
    /// </summary>
    public string AcctBookName { get; set; }

    /// <summary>
    /// 会计政策ID
    /// </summary>
    public long AcctpolicyID { get; set; }

    /// <summary>
    /// 会计政策名称
    /// </summary>
    public string AcctpolicyName { get; set; }
  }
}
