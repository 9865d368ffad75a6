/*
 * Show parameter for system-parameter forms that adds its custom parameters and the operation
 * status to the web parameters sent to the client.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.SystemParameter
{
  /// <summary>
  /// 定义SystemParameter专用的ShowParameter，便于获取到状态
  /// </summary>
  public class SystemParameterShowParameter:DynamicFormShowParameter
  {
    /// <summary>
    /// 功能状态
    /// </summary>
    public OperationStatus Status { get; set; }

    public override JSONObject CreateWebParams()
    {
      var json= base.CreateWebParams();

      foreach(string key in this.CustomParams.Keys){
        json.Put(key, this.CustomParams[key]);
      }

      // Written after the custom parameters, under the fixed key Status.
      json.Put("Status",this.Status);

      return json;
    }
  }
}
