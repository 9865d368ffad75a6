using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.Kernel
{
  /// <summary>
  /// 状态转移验证
  /// </summary>
  public interface IMapValidator
  {
    /// <summary>
    /// 验证指定状态流程图的配置情况
    /// </summary>
    /// <param name="map">状态迁移图</param>
    /// <param name="result">验证失败的返回值</param>
    /// <returns>是否验证成功</returns>
    bool Validate(ITransitionMap map, out ValidationResult result);
  }

  /// <summary>
  /// 验证结果类
  /// </summary>
  public class ValidationResult
  {
    public string Message { get; private set; }

    /// <summary>
    /// Message carries the first failure found by a validator; a passing validator leaves the
    /// result null.
    /// </summary>
    public ValidationResult(string message)
    {
      Message = message;
    }
  }
}
