/*
 * Turns the accumulated expression failure text into an exception.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.Resource;
using System;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    internal static class NCalcUtil
    {
        /// <summary>
        /// 表达式计算结果验证辅助方法
        /// </summary>
        /// <param name="errMsgBuilder"></param>
        internal static void Validate(string dataSourceId, StringBuilder errMsgBuilder)
        {
            // Does nothing for a null or empty builder. Otherwise the whole text becomes the inner
            // exception of a KDNotePrintRuntimeException whose message names the data source.
            if (errMsgBuilder == null || errMsgBuilder.Length <= 0) return;
            Exception exceptionDetail = new Exception(errMsgBuilder.ToString());
            throw new KDNotePrintRuntimeException("CalcDynamicField", string.Format("表达式计算异常,DataSource{0}", dataSourceId), exceptionDetail);
        }
    }
}
