/*
 * Turns a chart scheme and a query result table into chart series. GetBusinessChartData returns an
 * empty collection when there is no table or the scheme has no series entries. Otherwise GetSeries
 * builds one KDChartSeries for each entry that names both an X and a Y column. It sums the Y
 * values of rows that share an X value and skips rows marked with a non-negative FGROUPING value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using System.Data;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata;
using System.Collections.ObjectModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.ChartConfig;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Data.SqlTypes;

namespace Kingdee.BOS.ServiceHelper.Report
{
    /// <summary>
    /// 图表查询辅助类
    /// </summary>
    public class ChartQueryServiceHelper
    {

        public static Collection<KDChartSeries> GetBusinessChartData(Context context, ChartSchemeEntity chartSchemeEntity, BusinessInfo businessInfo, DataTable dataSource )
        {
            // The result is never null; an empty collection is returned for these cases.
            if ( dataSource == null || chartSchemeEntity.ChartEntity.ChartSchemeEntryEntityList.Count==0)
            {
                return new Collection<KDChartSeries >();
            }
            return GetSeries(chartSchemeEntity, dataSource, businessInfo); 
        }

        /// <summary>
        /// 创建图表序列
        /// </summary>
        /// <param name="businessChart"></param>
        /// <param name="chartData"></param>
        /// <returns></returns>
        private static Collection<KDChartSeries> GetSeries(ChartSchemeEntity businessChart, DataTable chartData, BusinessInfo businessInfo)
        {
            Collection<KDChartSeries> srs = new Collection<KDChartSeries>();
            List<Field> fieldList = businessInfo.GetFieldList();
            // When the table has an FGROUPING column, a row is skipped if that value parses as an
            // integer of zero or more. Rows whose value is DBNull, non-numeric or negative are
            // kept.
            bool hasEffectGroupField = chartData.Columns.Contains("FGROUPING");
            int groupNumber = -1;
            foreach (ChartSchemeEntryEntity serie in businessChart.ChartEntity.ChartSchemeEntryEntityList)
            {
                // Entries missing either key are skipped and produce no series.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serie.XFieldKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(serie.YFieldKey))
                    continue;
                String serieName = serie.SerieName.ToString();

                KDChartSeries series = new KDChartSeries();
                series.Name = serieName;
                series.DisplayName = serieName;
                // The series is added before its points are built, so an entry whose X column is
                // absent still appears, with Points left null.
                srs.Add(series);

                // 横坐标和纵坐标将从chartData获取
                if (chartData.Columns.Contains(serie.XFieldKey))
                {
                    foreach (DataRow data in chartData.Rows)
                    {
                        if (hasEffectGroupField && data["FGROUPING"] != null && int.TryParse(data["FGROUPING"].ToString ( ), out groupNumber ) && groupNumber >= 0)
                        {
                            continue;
                        }
                        if (series.Points != null)
                        {
                            // X values are compared by their string form, so 1 and "1" fall into
                            // the same point. Points keep the order in which each X value first
                            // appears.
                            KDChartSeriesPoint ksp = series.Points.Where(p => p.XText.ToString() == data[serie.XFieldKey].ToString()).FirstOrDefault();
                            if (ksp != null)//横坐标值相同,合并纵坐标值
                            {
                                Double yValue, dataValue;
                                // Both values are parsed as Double, and a value that does not
                                // parse counts as 0. Example: rows (A, 3), (B, 5), (A, 4) give
                                // points A = 7 and B = 5.
                                Double.TryParse(ksp.YValue.ToString(), out yValue);
                                Double.TryParse(data[serie.YFieldKey].ToString(), out dataValue);
                                ksp.YValue = yValue + dataValue;
                            }
                            else
                            {
                                ksp = new KDChartSeriesPoint();
                                ksp.XText = data[serie.XFieldKey];
                                // A new point stores the raw cell object; it becomes a Double only
                                // when another row with the same X value is merged into it.
                                ksp.YValue = data[serie.YFieldKey];
                                series.Points.Add(ksp);
                            }
                        }
                        else
                        {
                            // The points collection is created on the first kept row.
                            series.Points = new Collection<KDChartSeriesPoint>();
                            KDChartSeriesPoint ksp = new KDChartSeriesPoint();
                            ksp.XText = data[serie.XFieldKey];
                            ksp.YValue = data[serie.YFieldKey];
                            series.Points.Add(ksp);
                        }
                    }
                }
            }
            return srs;
        }

        private static string GetFieldKey(string fieldKey, IEnumerable <Field> fieldList, DataColumnCollection columns)
        {
            Field field = fieldList.Where(p =>
            {
                if (p is BasePropertyField || p.ControlField is BaseDataField)
                {
                    if (p.ControlFieldKey == fieldKey)
                    {
                        return columns.Contains(p.Key);
                    }
                }
                return false;

            }).FirstOrDefault();
            if (field != null)
                return field.Key;
            return fieldKey;
        }
    }
}
