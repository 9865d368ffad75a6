/*
 * Adds computed dynamic-field values to print package data. FillDynamicField takes the dynamic
 * field expressions from a report data source and asks the package for a copy with one extra
 * column per expression key. It then runs the expressions on that copy and returns it. If any step
 * yields nothing, it returns the package it was given.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using System;
using System.Linq;
using System.Data;

namespace Kingdee.BOS.NotePrinting.Framework.DataSource
{
    /// <summary>
    /// 数据集管理
    /// </summary>
    class SysRptDataSource
    {
        /// <summary>
        /// 数据提供者
        /// </summary>
        readonly SysReportNoteDataProvider DataProvider;
        /// <summary>
        /// A null provider is rejected here, so DataProvider is never null once the object exists.
        /// </summary>
        public SysRptDataSource(SysReportNoteDataProvider dataProvider)
        {
            if (dataProvider == null)
                throw new Exception("dataProvider is null");
            DataProvider = dataProvider;
        }

        /// <summary>
        /// 填充动态字段计算后的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataSource"></param>
        /// <param name="packageData"></param>
        /// <returns></returns>
        internal PackageData<T> FillDynamicField<T>(R1PrintDataSource dataSource, PackageData<T> packageData)
        {
            // Any null input makes the call a no-op that returns the given package, which may
            // itself be null.
            if (packageData == null ||packageData.Data == null || dataSource == null)
                return packageData;
            //目前仅支持直接从模板上做表达式
            if (!Validate(dataSource))
                return packageData;
            if (dataSource.DynamicFieldExpressions == null || dataSource.DynamicFieldExpressions.Count <= 0)
                return packageData;
            // One key is taken per expression, so expressions keyed A and B append columns A and
            // B; a null copy, or a copy with null Data, falls back to the input package.
            var getPackageData = packageData.CopyAndAppendPackageData(dataSource.DynamicFieldExpressions.Select(x => x.DynamicFieldKey).ToList());
            if (getPackageData == null || getPackageData.Data == null)
                return packageData;
            // The expressions are run on the copy, and that copy is what the caller receives.
            getPackageData.RunExpression(dataSource);
            return getPackageData;
        }
        private bool Validate(R1PrintDataSource dataSource)
        {
            //目前仅支持直接从模板上做表达式
            return true;
        }
    }
}
