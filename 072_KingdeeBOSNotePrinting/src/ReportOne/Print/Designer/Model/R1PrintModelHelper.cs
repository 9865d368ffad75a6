/*
 * Keeps print settings and per-data-source sort lists in a report model's extension properties.
 * Each is created on first read and stored back, so later callers work on the object the model
 * holds. pickSort walks the page's elements and, for each data grid, rebuilds its data source's
 * sort list. Field-based group columns become system sort items placed after the user's own sorts,
 * and each keeps the sort type the user gave that field.
 */
using System;
using System.Collections;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model {
    /// <summary>
    /// 描述：打印模型帮助类
    /// </summary>
    public class R1PrintModelHelper {
        public const String Key_PrintInfo = "pi";
        public const String Key_Data_Sort = "dataExtend_sorts";

        /// <summary>
        /// Lazily creates an empty R1PrintInfo and stores it under Key_PrintInfo on first access,
        /// so the caller always gets a non-null object. An object of any other type under that key
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public static R1PrintInfo GetPrintInfo(ReportModel model) {
            Object o = model.GetExtendProperty(Key_PrintInfo);
            if (o == null) {
                o = new R1PrintInfo();
                model.SetExtendProperty(Key_PrintInfo, o);
            }
            return (R1PrintInfo)o;
        }
        public static void SetPrintInfo(ReportModel model, R1PrintInfo info) {
            model.SetExtendProperty(Key_PrintInfo, info);
        }

        /// <summary>
        /// 获取排序项列表
        /// 注意：此方法返回如果为null需要处理
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        public static IList GetDataSorts(DataExtend ext) {
            // Returns null only when ext is null. Otherwise it returns the list stored on ext,
            // first storing a new empty ArrayList if none exists, so adding to or removing from
            // the result edits ext's sort list directly.
            IList sorts = null;
            if (ext != null) {
                sorts = (IList)ext.GetProperty(Key_Data_Sort);
                if (sorts == null) {
                    sorts = new ArrayList();
                    ext.SetProperty(Key_Data_Sort, sorts);
                }
            }
            return sorts;
        }

        /// <summary>
        /// 选取排序分组项
        /// </summary>
        public static void pickSort(ReportModel model) {
            model.ScanContainer(model.Page, new ScanGroup2Sort(model.DataManager), false);
        }

        /// <summary>
        /// Scan visitor that merges a grid's field-based groups into its data source's sort list. A
        /// grid whose data source has no DataExtend is left untouched.
        /// </summary>
        private class ScanGroup2Sort : ReportModel.IScanModel {
            private IR1DataManager dm;
            public ScanGroup2Sort(IR1DataManager dataManager) {
                this.dm = dataManager;
            }
            public void DoSomethingOnElement(IElement ele, IElement pa) {
                if (ele is DataGrid) {
                    AbstractDataGrid adg = (AbstractDataGrid)ele;
                    R1DataGridGroup[] rdgg = DataGridUtil.getGroups(adg);
                    // 获取排序项列表
                    DataExtend de = dm.GetDataExtend(adg.GetDataSource().GetDs()); if (de == null) return;
                    IList dSorts = GetDataSorts(de);
                    // 创建新的分组字段转化成的临时排序项列
                    ArrayList tSorts = new ArrayList();
                    // Only groups whose according type is 1 become sort items; each is marked as
                    // system and starts with sort type 0 on the group's according field.
                    for (int i = 0; i < rdgg.Length; i++) {
                        if (rdgg[i].getAccordingType() == 1) {
                            SystemR1PrintDataSortItem s = new SystemR1PrintDataSortItem();
                            s.IsSystem = true;
                            s.setSortType(0);
                            s.setSortField(rdgg[i].getAccording());
                            tSorts.Add(s);
                        }
                    }
                    // Each existing item is cast to SystemR1PrintDataSortItem, so any other type
                    // in the list throws. A matching item hands its sort type to the new item and
                    // is removed, as is every system item left from an earlier run. The i-- after
                    // RemoveAt stops the next element from being skipped. Example: groups A and B
                    // with sorts [C user, A system type 1] end as [C, A type 1, B type 0].
                    for (int i = 0; i < dSorts.Count; i++) {
                        SystemR1PrintDataSortItem s = (SystemR1PrintDataSortItem)dSorts[i];
                        bool cz = false;
                        // 重置排序配置并标识
                        for (int j = 0, k = tSorts.Count; j < k; j++) {
                            SystemR1PrintDataSortItem f = (SystemR1PrintDataSortItem)tSorts[j];
                            if (StringUtil.Equals(f.getSortField(), s.getSortField())) {
                                f.setSortType(s.getSortType());
                                cz = true;
                                break;
                            }
                        }
                        if (s.IsSystem || cz) {
                            dSorts.RemoveAt(i); i--;
                        }
                    }
                    // Group-derived items are appended after the surviving user sorts, in group
                    // order.
                    for (int i = 0; i < tSorts.Count; i++) {
                        dSorts.Add(tSorts[i]);
                    }
                }
            }
            public IElement GetExceptElement() {
                return null;
            }
        }
    }
}
