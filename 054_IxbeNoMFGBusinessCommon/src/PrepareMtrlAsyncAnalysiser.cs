/*
 * Launches preparation analysis work behind a loading form. Each method builds a TaskProxyItem
 * that names the class and method to run from the option, packs the view context, PrepareMtrlData
 * and Result as parameters, adds ExtendOption for match and lack analysis, and passes the task
 * with option.CallBack to FormUtils.ShowLoadingForm. Before launch the new task id is recorded:
 * Analysis stores it in the result's custom message form parameters, the other two in
 * ExtendOption.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.BusinessCommon
{
     public class PrepareMtrlAsyncAnalysiser
     {
         public static void Analysis(IDynamicFormView view, PrepareAnalysisOption option)
         {
             TaskProxyItem task = new TaskProxyItem();
             // The id goes into Result, which is itself one of the task parameters, so whatever
             // receives Result can also find the task id.
             option.Result.CustomMessageFormParameter.CustomParams.Add("TaskId", task.TaskId);
             // The array order, context then prepare data then result, is the order in which the
             // values are handed to the task.
             List<object> parmList = new List<object>() { view.Context, option.PrepareMtrlData, option.Result };
             task.Parameters = parmList.ToArray();
             task.ClassName = option.ClassName;
             task.MethodName = option.MethodName;
             // Every method here uses the same progress query interval of 1.
             task.ProgressQueryInterval = 1; 
             task.Title = option.Title;
             FormUtils.ShowLoadingForm(view, task, null, true, option.CallBack);
         }

         public static void MatchAnalyse(IDynamicFormView view, PrepareAnalysisOption option)
         {
             TaskProxyItem task = new TaskProxyItem();
             // The id is set on ExtendOption before ExtendOption is packed into the parameters, so
             // the task sees it as the variable "TaskId".
             option.ExtendOption.SetVariableValue("TaskId", task.TaskId);
             List<object> parmList = new List<object>() { view.Context, option.PrepareMtrlData, option.Result, option.ExtendOption };
             task.Parameters = parmList.ToArray();
             task.ClassName = option.ClassName;
             task.MethodName = option.MethodName;
             task.ProgressQueryInterval = 1;
             task.Title = option.Title;
             FormUtils.ShowLoadingForm(view, task, null, true, option.CallBack);
         }

         /// <summary>
         /// Setup matches MatchAnalyse exactly; only the class name, method name, title and
         /// callback carried by the option set what runs.
         /// </summary>
         public static void LackAnalyse(IDynamicFormView view, PrepareAnalysisOption option)
         {
             TaskProxyItem task = new TaskProxyItem();
             option.ExtendOption.SetVariableValue("TaskId", task.TaskId);
             List<object> parmList = new List<object>() { view.Context, option.PrepareMtrlData, option.Result, option.ExtendOption };
             task.Parameters = parmList.ToArray();
             task.ClassName = option.ClassName;
             task.MethodName = option.MethodName;
             task.ProgressQueryInterval = 1;
             task.Title = option.Title;
             FormUtils.ShowLoadingForm(view, task, null, true, option.CallBack);
         }
     }
}
