/*
 * Adds computed fields to print data and finds the fields that the computing expressions refer to.
 * FillDynamicField collects the target keys of the dynamic-field and group-field expressions,
 * builds a package extended with those keys, runs the expressions on it, and logs the row count
 * and elapsed time. In every early exit it hands back the input package unchanged.
 * GetExperssionRefFieldList parses each dynamic-field expression and merges the field names it
 * references into one list without duplicates.
 */
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Framework.DataSource
{
    static class DataSourceUtil
    {
        internal static PackageData<T> FillDynamicField<T>(BaseDataProvider provider,R1PrintDataSource dataSource, PackageData<T> packageData)
        {
            // Missing data or source means there is nothing to compute, so the caller's package is
            // returned as is.
            if (packageData == null || packageData.Data == null || dataSource == null)
                return packageData;
            if (ListUtils.IsEmpty(dataSource.DynamicFieldExpressions) &&
                ListUtils.IsEmpty(dataSource.GroupFieldExpressions))
                return packageData;

            List<string> experssionRefFieldList = new List<string>();
            if (!ListUtils.IsEmpty(dataSource.DynamicFieldExpressions))
            {
                // Dynamic-field keys come first and group-field keys are appended after them;
                // duplicates between the two lists are not removed here.
                experssionRefFieldList = dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList();
            }
            if (!ListUtils.IsEmpty(dataSource.GroupFieldExpressions))
            {
                experssionRefFieldList.AddRange(dataSource.GroupFieldExpressions.Select(x => x.DynamicFieldKey).ToList());
            }
             
            if (ListUtils.IsEmpty(experssionRefFieldList))
                return packageData;
            PackageData <T> dynamicPackageData =
                    packageData.CopyAndAppendPackageData(experssionRefFieldList);

            // If extending fails and gives no data, the original package is returned and no
            // expressions run.
            if (dynamicPackageData == null || dynamicPackageData.Data == null)
                return packageData;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            // Only the extended package runs the expressions, and only that package is returned.
            dynamicPackageData.RunExpression(dataSource);
            watch.Stop();
            // Logs the expression step with its row count and elapsed time, tagged with the form
            // id and the running template id.
            NotePrintLogUtils.WriteLogAsync(provider.Context, provider.BusinessInfo.GetForm().Id, provider.RunTemplateId
                , NotePrintBehaviorType.Expression, dynamicPackageData.Count, watch.Elapsed);
            return dynamicPackageData;
        }

        /// <summary>
        /// 抽取出程序化动态字段表达式引用的字段列表
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        internal static List<string> GetExperssionRefFieldList(BaseDataProvider provider, R1PrintDataSource dataSource)
        {
            // Returns null, not an empty list, when there are no dynamic-field expressions.
            if ( dataSource == null || dataSource.DynamicFieldExpressions.Count <= 0)
                return null;
            HashSet<string> refFieldSet = new HashSet<string>();
            foreach (DynamicFieldExpression dynamicField in dataSource.DynamicFieldExpressions)
            {
                if (dynamicField == null)
                    continue;
                NExpression nExpression = new NExpression(dynamicField.Expression);
                NCalculateResult<List<string>> extractResult = NExpCalculate.DefaultInstance().ExtractAllRefFieldList(nExpression);                
                // Expressions whose extraction gives no result, or a code other than Success, add
                // nothing and raise no error.
                if (extractResult == null)
                {
                    continue;
                }
                if (extractResult.ResultCode == ResultCode.Success)
                {
                    if (extractResult.Result != null)
                    {
                        // The set merges names referenced by several expressions, e.g. two
                        // expressions both using "Qty" add it once.
                        extractResult.Result.ForEach(x => refFieldSet.Add(x));
                    }
                    
                }
            }
            // The list order follows the HashSet and is not tied to the order of the expressions.
            return refFieldSet.ToList();
        }
    }
}
