/*
 * Turns the dimension groups placed on a pivot report's rows and columns into the lists of
 * dimension value combinations that head each row and column, and sets up pivot models from report
 * schemes. GetPivodGridDimensionData sorts the groups by axis. In not-fill mode it
 * cross-multiplies them, zipping each group that references another group into that group's values
 * by position. In fill mode it zips all groups on an axis by position. Budget period groups are
 * zipped separately and joined onto their axis at the end, while the smaller helpers do the
 * cartesian, positional and union steps. GetModelRptScheme and FillSumRptScheme fill a
 * PivotDataModel's scheme info, ids and cell style from scheme objects.
 */
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.MeldaRo.Common;
using Kingdee.BOS.MeldaRo.Entity;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// 构造透视表的具体数据
    /// </summary>
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// 构建维度分组参考维度
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <param name="dataGroups">分组信息</param>
        /// <param name="fillway">填充方式</param>
        /// <returns></returns>
        public FillDimensionData GetPivodGridDimensionData(PivotDataModel pivotDataModel, List<DimensionDataGroup> dataGroups, int fillway)
        {
            FillDimensionData fillDims = new FillDimensionData();
            //细分行列上的维度
            List<List<DimensionData>> rowDimensionData = new List<List<DimensionData>>();
            List<List<DimensionData>> colDimensionData = new List<List<DimensionData>>();
            List<DimensionDataGroup> rowGroups = new List<DimensionDataGroup>();
            List<DimensionDataGroup> colGroups = new List<DimensionDataGroup>();
            Dictionary<int, int> dimFillInfo = new Dictionary<int, int>();
            // Groups that reference another dimension, keyed by the referenced DimensionTypeId.
            // They are only filled in not-fill mode and are read when the referenced group is
            // expanded.
            Dictionary<long, List<DimensionDataGroup>> rowFillDimGroups = new Dictionary<long, List<DimensionDataGroup>>();
            Dictionary<long, List<DimensionDataGroup>> colFillDimGroups = new Dictionary<long, List<DimensionDataGroup>>();
            // Dimension type ids of every non-budget group on each axis, in input order and
            // including referencing groups; used at the end to reorder each combination.
            List<long> rowTypeId = new List<long>();
            List<long> colTypeId = new List<long>();

            ///取每个分组下的维度
            foreach (var group in dataGroups)
            {
                // 去除预算共性
                if (group.IsBugetCalendar || group.IsBugetPeriod)
                {
                    // Budget calendar and period groups stay out of both axes here; period groups
                    // are joined back in after the axis lists are built.
                    continue;
                }
                //维度类型
                long sourceId = group.DimensionTypeId;
                ///取出行列分组信息
                if (group.Position == (int)ReportRowOrColType.Row)
                {
                    //引用维度
                    long refDimID = group.RefDimensionId;
                    //通过引用进行填充
                    if (fillway == (int)FillDimType.NotFillDim && refDimID > 0)
                    {
                        // Several groups may reference the same dimension, so each key holds a
                        // list in input order.
                        if (rowFillDimGroups.ContainsKey(refDimID))
                        {
                            rowFillDimGroups[refDimID].Add(group);
                        }
                        else
                        {
                            rowFillDimGroups[refDimID] = new List<DimensionDataGroup>() { group };
                        }
                    }
                    else
                    {
                        // 直接增加到不填充
                        rowGroups.Add(group);
                    }
                    // Recorded for referencing groups too, so the final reorder places their
                    // values by input position.
                    rowTypeId.Add(sourceId);

                }
                ///取出列的分组信息
                else
                {
                    //引用维度
                    long refDimID = group.RefDimensionId;
                    // As for rows, column groups with a reference are set aside only when not
                    // filling, so in fill mode they reach GetFillDimensionData.
                    if (fillway == (int)FillDimType.NotFillDim && refDimID > 0)
                    {
                        if (colFillDimGroups.ContainsKey(refDimID))
                        {
                            colFillDimGroups[refDimID].Add(group);
                        }
                        else
                        {
                            colFillDimGroups[refDimID] = new List<DimensionDataGroup>() { group };
                        }
                    }
                    else
                    {
                        // 直接增加到不填充
                        colGroups.Add(group);
                    }
                    colTypeId.Add(sourceId);

                }
            }
                
            if (fillway == (int)FillDimType.NotFillDim)
            {
                //填充行上的维度
                if (rowGroups.Count > 0)
                {
                    // 判断有没有引用字段需要补充
                    if (rowFillDimGroups.Count == 0)
                    {
                        // With no referencing groups the axis is the plain cartesian product of
                        // its groups.
                        rowDimensionData = GetCrossDimensionData(rowGroups);
                    }
                    else
                    {
                        // Each plain group becomes a list of combinations: its values alone, or
                        // zipped with the groups that reference it. That list is then
                        // cross-multiplied with what has been built so far, so combinations grow
                        // in group order.
                        foreach (var rowgrp in rowGroups)
                        {
                            var lstUnionDimension = new List<List<DimensionData>>();
                            //选择了组别未选组长填充
                            if (rowFillDimGroups.ContainsKey(rowgrp.DimensionTypeId))
                            {
                                lstUnionDimension = GetRefFillDimension(rowFillDimGroups, rowgrp,
                                    rowFillDimGroups[rowgrp.DimensionTypeId]);
                            }
                            else
                            {
                                lstUnionDimension = GetCrossDimensionData(new List<DimensionDataGroup>() { rowgrp });
                            }
                            // The first group seeds the list, because crossing with the empty
                            // starting list would yield nothing.
                            if (rowDimensionData.Count() > 0)
                            {
                                rowDimensionData = GetListCrossDimensionData(rowDimensionData, lstUnionDimension);
                            }
                            else
                            {
                                rowDimensionData = lstUnionDimension;
                            }
                        }

                        //需要调整不按添加的顺序来排
                        for (int rindex = 0; rindex < rowDimensionData.Count(); rindex++)
                        {
                            var lstDims = new List<DimensionData>();
                            // Reorders each combination to follow rowTypeId. A type with no value
                            // in the combination becomes null through FirstOrDefault, for example
                            // a referencing group whose referenced type is not a plain row group.
                            rowTypeId.ForEach(dimensionTypeId => lstDims.Add(rowDimensionData[rindex].Where(p => p.TypeID == dimensionTypeId).FirstOrDefault()));
                            rowDimensionData[rindex] = lstDims;

                        }
                    }


                }

                //填充列上的行度
                if (colGroups.Count > 0)
                {
                    // 判断有没有引用字段需要补充
                    if (colFillDimGroups.Count == 0)
                    {
                        colDimensionData = GetCrossDimensionData(colGroups);
                    }
                    else
                    {
                        // Same steps as for rows, using the column collections and colTypeId.
                        foreach (var colgrp in colGroups)
                        {
                            var lstUnionDimension = new List<List<DimensionData>>();
                            if (colFillDimGroups.ContainsKey(colgrp.DimensionTypeId))
                            {
                                lstUnionDimension = GetRefFillDimension(colFillDimGroups, colgrp,
                                    colFillDimGroups[colgrp.DimensionTypeId]);
                            }
                            else
                            {
                                lstUnionDimension = GetCrossDimensionData(new List<DimensionDataGroup>() { colgrp });
                            }
                            if (colDimensionData.Count() > 0)
                            {
                                colDimensionData = GetListCrossDimensionData(colDimensionData, lstUnionDimension);
                            }
                            else
                            {
                                colDimensionData = lstUnionDimension;
                            }
                        }

                        //需要调整不按添加的顺序来排
                        for (int rindex = 0; rindex < colDimensionData.Count(); rindex++)
                        {
                            var lstDims = new List<DimensionData>();
                            colTypeId.ForEach(dimensionTypeId => lstDims.Add(colDimensionData[rindex].Where(p => p.TypeID == dimensionTypeId).FirstOrDefault()));
                            colDimensionData[rindex] = lstDims;

                        }
                    }
                }
            }
            else
            {
                //填充行上的维度
                rowDimensionData = GetFillDimensionData(rowGroups);

                //填充列上的行度
                colDimensionData = GetFillDimensionData(colGroups);
            }
            // 如果插入了预算期间，则需要调整行或列上的预算共性组
            //维度组上列集合
            var lstPeriodGroup = dataGroups.Where(p => p.IsBugetPeriod).ToList();
            // Period groups are the ones skipped above; they are zipped by position and joined
            // onto the axis of the first period group.
            if (lstPeriodGroup.Count > 0)
            {
                //补充下维度列
                for (int i = 0; i < lstPeriodGroup.Count; i = i + 2)
                {
                    var grpitem = lstPeriodGroup[i];
                    // Inserts lstPeriodGroup[0] at index 0, then lstPeriodGroup[2] at index 2 of
                    // the already shifted list, and so on. This changes the dataGroups list the
                    // caller passed in.
                    dataGroups.Insert(i, grpitem);
                }


                // Zipped by index, so the first period group's size sets the number of period
                // combinations.
                var lstGroupData = GetFillDimensionData(lstPeriodGroup);
                if (lstPeriodGroup.First().Position == (int)ReportRowOrColType.Row)
                {
                    // Every period combination is merged with every existing row combination; if
                    // either side is empty the other is kept as it is.
                    rowDimensionData = GetUninDimensionData(lstGroupData, rowDimensionData);
                }
                else
                {
                    colDimensionData = GetUninDimensionData(lstGroupData, colDimensionData);
                }
            }

            fillDims.LstRowDimension = rowDimensionData;
            fillDims.LstColumnDimension = colDimensionData;
            return fillDims;
        }

        /// <summary>
        /// 经行数据的交叉取值
        /// </summary>
        /// <param name="dataGroups">维度分组</param>
        /// <returns></returns>
        public List<List<DimensionData>> GetCrossDimensionData(List<DimensionDataGroup> dataGroups)
        {
            // 转换为列表
            var res = new List<List<DimensionData>>(){new List<DimensionData>()};
            // Join with the same constant key on both sides is a cross join: each existing
            // combination is copied and extended by each value of lst. The lambda reads res at
            // call time, so every call extends the latest result.
            Func<List<DimensionData>, List<List<DimensionData>>> fun = lst => res.Join(lst, x => 1, x => 1, (x, y) => new List<DimensionData>(x.ToList()){y}).ToList();
            foreach (var dataGroup in dataGroups)
            {
                // Groups {a1,a2} and {b1,b2,b3} give
                // [a1,b1],[a1,b2],[a1,b3],[a2,b1],[a2,b2],[a2,b3]. An empty dataGroups gives one
                // empty combination, and any empty group gives none.
                res = fun(dataGroup.ToList());
            }
            return res;
        }

        /// <summary>
        /// 多引用取值
        /// </summary>
        /// <param name="firstList"></param>
        /// <param name="secList"></param>
        /// <returns></returns>
        private List<List<DimensionData>> GetCrossDimensionData(List<List<DimensionData>> firstList, List<DimensionData> secList)
        {
            // One cross-join step: each combination in firstList is copied and extended by each
            // value of secList, with firstList as the outer loop, so 2 combinations and 3 values
            // give 6.
            Func<List<DimensionData>, List<List<DimensionData>>> fun =
                lst =>
                    firstList.Join(lst, x => 1, x => 1, (x, y) =>
                    {
                        var dims = x.ToList();
                        dims.Add(y);
                        return dims;
                    }).ToList();
             firstList = fun(secList);
             return firstList;
        }
        /// <summary>
        /// 获取参考引用值
        /// </summary>
        /// <param name="refGroups"></param>
        /// <param name="dataGroup"></param>
        /// <param name="refDataGroups"></param>
        /// <returns></returns>
        public List<List<DimensionData>> GetRefFillDimension(Dictionary<long, List<DimensionDataGroup>> refGroups, DimensionDataGroup dataGroup, List<DimensionDataGroup> refDataGroups)
        {
            // Builds one combination per position i of dataGroup. It starts with dataGroup's i-th
            // value, then adds the i-th value of each group referencing it, each followed
            // depth-first by the i-th values of groups referencing that one. A group {g1,g2} with
            // one referencing group {m1,m2} gives [g1,m1],[g2,m2]. Every referencing group needs
            // at least as many values as dataGroup.
            var reflist = new List<List<DimensionData>>();
            //取行维度组下有多少个
            for (int i = 0; i < dataGroup.Count(); i++)
            {
                var lstRefDimenson = new List<DimensionData>();
                lstRefDimenson.Add(dataGroup[i]);
                foreach (var rowRefDimenson in refDataGroups)
                {
                    lstRefDimenson.Add(rowRefDimenson[i]);
                    GetMulitRefFillDimension(refGroups, rowRefDimenson, lstRefDimenson, i);
                }
                reflist.Add(lstRefDimenson);
            }
            return reflist;
        }

        /// <summary>
        /// 鬼引用嵌套引用
        /// </summary>
        /// <param name="refGroups"></param>
        /// <param name="dataGroup"></param>
        /// <param name="lstRefDimenson"></param>
        /// <param name="i"></param>
        public void GetMulitRefFillDimension(Dictionary<long, List<DimensionDataGroup>> refGroups,
            DimensionDataGroup dataGroup, List<DimensionData> lstRefDimenson, int i)
        {
            // Stops when no group references this group's type. Otherwise it appends each
            // referencing group's value at the same index i and descends into that group.
            if (refGroups.ContainsKey(dataGroup.DimensionTypeId))
            {
                foreach (var refItem in refGroups[dataGroup.DimensionTypeId])
                {
                    lstRefDimenson.Add(refItem[i]);
                    GetMulitRefFillDimension(refGroups, refItem, lstRefDimenson, i);
                }
            }
        }


        /// <summary>
        /// 引用维度列表和维度值列表维度取值
        /// </summary>
        /// <param name="dataGroup"></param>
        /// <param name="dataGroup1"></param>
        /// <returns></returns>
        public List<List<DimensionData>> GetListCrossDimensionData(List<List<DimensionData>> dataGroup,
            List<List<DimensionData>> dataGroup1)
        {
            // Concatenates every combination of dataGroup with every combination of dataGroup1,
            // with dataGroup as the outer loop. Two and three inputs give 6 rows, each holding the
            // values of both parts. An empty list on either side yields an empty result.
            var rowRefDatas = new List<List<DimensionData>>();
            for (int j = 0; j < dataGroup.Count; j++)
            {
                foreach (var refItem in dataGroup1)
                {
                    var rowDimension = new List<DimensionData>();
                    rowDimension.AddRange(dataGroup[j]);
                    rowDimension.AddRange(refItem);
                    //第几行追加几行数据
                    rowRefDatas.Add(rowDimension);
                }
            }
            return rowRefDatas;

        }


        /// <summary>
        /// 取填充的维度值
        /// </summary>
        /// <param name="dataGroups">维度组</param>
        /// <returns></returns>
        private List<List<DimensionData>> GetFillDimensionData(List<DimensionDataGroup> dataGroups)
        {

            // Zips the groups by position, so row j holds the j-th value of every group in group
            // order. The first group's count sets the number of rows, so each other group needs at
            // least that many values; an empty dataGroups gives an empty list.
            List<List<DimensionData>> lstRes = new List<List<DimensionData>>();
            //维度组的大小
            int dataGroupCount = dataGroups.Count;
            if (dataGroupCount > 0)
            {
                //取出纵横轴第一个维度下的组
                for (int colCount = dataGroups[0].Count(), j = 0; j < colCount; j++)
                {
                    List<DimensionData> dataGroup = new List<DimensionData>();
                    //循环取当前维度值下各个维度的值，要维持到维数据的取出在同一批数据
                    foreach (var enGroupSet in dataGroups)
                    {
                        dataGroup.Add(enGroupSet[j]);
                    }
                    lstRes.Add(dataGroup);
                }

            }
            return lstRes;
        }

        /// <summary>
        /// 取填充时的维度值
        /// </summary>
        /// <param name="sList"></param>
        /// <param name="tList"></param>
        /// <returns></returns>
        public List<List<DimensionData>> GetUnionDimension(List<List<DimensionData>> sList, List<List<DimensionData>> tList)
        {
            // If one list is empty, the other's combinations are returned. Otherwise each sList
            // combination is merged with each tList combination through Enumerable.Union, which
            // drops repeated elements and keeps first-seen order. The outer list returned is
            // always new, though its inner lists may be shared with the input.
            var unions = new List<List<DimensionData>>();
            var unionDims = new List<List<DimensionData>>();
            if (sList.Count == 0)
            {
                unionDims = tList;
            }
            else if (tList.Count == 0)
            {
                unionDims = sList;
            }
            else
            {
                sList.ForEach(row => tList.ForEach(col =>
                {
                    var unionDim = row.Union(col).ToList();

                    unionDims.Add(unionDim);
                }));
            }
            unionDims.ForEach(unionDim =>
            {
                unions.Add(unionDim);
            });

            return unions;
        }

        /// <summary>
        /// Same pairing as GetUnionDimension, but when one side is empty the other list object
        /// itself is returned rather than a new list. For example, 2 period combinations and 3 row
        /// combinations give 6 merged combinations.
        /// </summary>
        private List<List<DimensionData>> GetUninDimensionData(List<List<DimensionData>> firstList, List<List<DimensionData>> secList)
        {
            var unionDims = new List<List<DimensionData>>();
            if (firstList.Count == 0)
            {
                unionDims = secList;
            }
            else if (secList.Count == 0)
            {
                unionDims = firstList;
            }
            else
            {
                firstList.ForEach(row => secList.ForEach(col =>
                {
                    var unionDim = row.Union(col).ToList();
                    unionDims.Add(unionDim);
                }));
            }
            return unionDims;
        }

        #region BaseDataModel构建方法

        /// <summary>
        /// 根据方案构建模型
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <returns></returns>
        public PivotDataModel GetModelRptScheme(DynamicObject scheme, PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            // Scheme info must be set first because the style id is read from it, and the style id
            // is in place before SetPivotCellStyle runs. The model passed in is changed and
            // returned.
            pivotDataModel.RptSchemeInfo = GetRptSchemeInfo(scheme, reportProperty);

            pivotDataModel.RptStyleId = pivotDataModel.RptSchemeInfo.RptStyleId;
            // 调整到当前实例化的模型中
            SetPivotCellStyle(pivotDataModel);
            return pivotDataModel;
        }

        /// <summary>
        /// 根据汇总及默认方案构建模型
        /// </summary>
        /// <param name="sumScheme"></param>
        /// <param name="scheme"></param>
        /// <param name="reportProperty"></param>
        /// <param name="isShowTotal"></param>
        /// <returns></returns>
        public PivotDataModel FillSumRptScheme(DynamicObject sumScheme, DynamicObject scheme,
            ReportProperty reportProperty, bool isShowTotal)
        {
            // Builds a new model rather than changing one passed in.
            PivotDataModel pivotDataModel = new PivotDataModel();
            pivotDataModel.IsSample = reportProperty.IsSample;

            // RptSchemeInfo has to be assigned before the scheme and style ids below are copied
            // from it.
            pivotDataModel.RptSchemeInfo = GetSumRptSchemeInfo(sumScheme, scheme, reportProperty, isShowTotal);

            // 取引出版表的预算期间
            GetPeriodInfo(pivotDataModel, reportProperty);

            //赋值方案ID
            pivotDataModel.RptSchemeId = pivotDataModel.RptSchemeInfo.RptSchemeId;
            //把规则id添加到模型类中
            pivotDataModel.RptStyleId = pivotDataModel.RptSchemeInfo.RptStyleId;
            //不相加
            pivotDataModel.FillDimType = FillDimType.NotFillDim;
            // Runs after the ids, the period info and FillDimType are set on the model, and before
            // the cell style is applied.
            BuildRange(pivotDataModel, reportProperty);

            // 调整到当前实例化的模型中
            SetPivotCellStyle(pivotDataModel);
            return pivotDataModel;
        }
        #endregion

    }
}
