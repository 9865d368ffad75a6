using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.SystemParameter
{
  /// <summary>
  /// 系统参数打开参数
  /// </summary>
  public class SystemParameterOpenParameter : DynamicFormOpenParameter
  {

    /// <summary>
    /// 系统参数打开参数
    /// </summary>
    /// <param name="formID">form标识</param>
    /// <param name="layoutID">布局标识</param>
    public SystemParameterOpenParameter(string formID, string layoutID)
      : base(formID, layoutID) {
      // A new instance defaults to level 1, an empty business object id and an empty context,
      // never null.
      ParameterLevel = 1;
      BusinessObjectId = "";
      ParameterContext = new SystemParameterContext();
    }

    /// <summary>
    /// 系统参数上下文
    /// </summary>
    public SystemParameterContext ParameterContext { get; set; }

    /// <summary>
    /// 系统参数组织级别
    /// </summary>
    public int ParameterLevel { get; set; }

    /// <summary>
    /// 系统参数业务对象标识
    /// </summary>
    public string BusinessObjectId { get; set; }
  }
}
