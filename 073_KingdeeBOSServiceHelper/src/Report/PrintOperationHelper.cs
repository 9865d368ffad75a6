/*
 * Builds print preview data by loading a print generator type by name at run time and calling its
 * GeneratePreviewPrintData method through reflection.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.ServiceHelper.Report
{
    /// <summary>
    /// 打印预览调用帮助类
    /// </summary>
    public static class PrintOperationHelper
    {
        public static void GeneratePreviewPrintData(IDynamicFormView view, List<PrintJob> printJobs)
        {
            // Does nothing for a null view or an empty job list.
            if (view == null || ListUtils.IsEmpty(printJobs))
                return;

            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.Background.ServicesStub.Print.PrintGenerate,Kingdee.BOS.Background.ServicesStub");
            // The type needs a public parameterless constructor, and a new instance is made for
            // each call.
            Object obj = Activator.CreateInstance(type);
            MethodInfo method = obj.GetType().GetMethod("GeneratePreviewPrintData") as MethodInfo;
            try
            {
                method.Invoke(obj, new object[] { view, printJobs });
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions thrown by the invoked method. When one is wrapped,
                // it is rethrown as a KDException carrying the inner exception's message and the
                // inner exception itself.
                if (e.InnerException == null)
                {
                    throw e;
                }
                throw new KDException("Kingdee.BOS.Background.ServicesStub.Print.PrintGenerate", e.InnerException.Message, e.InnerException); 
            }
        }
    }
}
