/*
 * Keeps one DynamicSheetModel per worksheet of a report control, keyed by sheet ID, and stores
 * their state in the CR_DynamicRptData form. The constructor loads the stored rows for the
 * report's FRptID and builds a sheet model for each sheet that has range schemes. Each sheet model
 * gets its matching stored row, or null when there is none. Calls aimed at the active sheet go
 * through GetActiveSheetModel, which creates and registers a model on demand. SaveDynamicDataToDB
 * collects each sheet model's data object, deletes the stored rows that unsaved objects replace,
 * and then saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel
{
    /// <summary>
    /// 动态报表模型
    /// </summary>
    public class DynamicReportModel
    {
        /// <summary>
        /// Cache for the CR_DynamicRptData business info, filled on the first read of
        /// DynamicDataBusinessInfo.
        /// </summary>
        private BusinessInfo _dynReportDataBusinessInfo;

        /// <summary>
        /// 动态报表模型
        /// </summary>
        /// <param name="workbook"></param>
        public DynamicReportModel(ReportCtl workbook)
        {
            this.CurrentWorkbook = workbook;
            // Runs after CurrentWorkbook is set, because loading reads its FRptID and its sheets.
            this.InitDynamicModel();
        }

        /// <summary>
        /// 当前报表
        /// </summary>
        public ReportCtl CurrentWorkbook
        {
            get;
            private set;
        }

        /// <summary>
        /// 动态报表sheet模型列表
        /// </summary>
        private DynamicSheetModelCollection _dynSheetModels = new DynamicSheetModelCollection();
        /// <summary>
        /// 动态报表sheet模型列表
        /// </summary>
        public DynamicSheetModelCollection DynamicSheetModels
        {
            get
            {
                return _dynSheetModels;
            }
        }

        /// <summary>
        /// 报表动态数据业务对象
        /// </summary>
        public BusinessInfo DynamicDataBusinessInfo
        {
            get
            {
                if (this._dynReportDataBusinessInfo == null)
                {
                    // Loaded once from the metadata service; the same info then serves the query
                    // in GetReportDynamicDataFromDB and the save.
                    var opt = new MetadataServiceProxy();
                    var metadata = opt.Load("CR_DynamicRptData", true) as FormMetadata;
                    this._dynReportDataBusinessInfo = metadata.BusinessInfo;
                }
                return this._dynReportDataBusinessInfo;
            }
        }

        private void InitDynamicModel()
        {
            var dynDataLst = this.GetReportDynamicDataFromDB();
            foreach (GARTEDORWorkSheet sheet in CurrentWorkbook.Sheets)
            {
                // Sheets without range schemes get no model here, but GetActiveSheetModel can
                // still create one later.
                if (sheet.DynamicRangeSchemeList.Count > 0)
                {
                    // Stored rows are matched by comparing the sheet IDs as strings. When none
                    // matches, dyn is null and the sheet model is built without stored data.
                    var dyn = dynDataLst.FirstOrDefault(p => p["SheetID"].ToString() == sheet.FSheetID.ToString());
                    _dynSheetModels.AddOrUpdate(sheet.FSheetID, new DynamicSheetModel(this.CurrentWorkbook, sheet, dyn));
                }
            }
        }

        /// <summary>
        /// 按录入向导方案填充动态报表
        /// </summary>
        /// <param name="wizardSchemeIds"></param>
        /// <param name="rptType"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        public virtual void FillDynamicTemplate(List<long> wizardSchemeIds, GARTEDOREnums.enuReportType rptType, int rowIndex, int columnIndex)
        {
            var sheetModel = this.GetActiveSheetModel();
            sheetModel.FillTemplate(wizardSchemeIds, rptType, rowIndex, columnIndex);
        }

        /// <summary>
        /// 填充维度
        /// </summary>
        /// <param name="dataGroups"></param>
        public virtual void FillDynamicDimension(List<KDDynamicDimensionDataGroup> dataGroups)
        {
            var sheetModel = this.GetActiveSheetModel();
            sheetModel.FillDimensionData(dataGroups);
        }

        /// <summary>
        /// 获取激活页动态模型
        /// </summary>
        /// <returns></returns>
        public DynamicSheetModel GetActiveSheetModel()
        {
            Guid sheetID = CurrentWorkbook.ActiveSheet.FSheetID;
            DynamicSheetModel dynSheetModel;
            // A missing model is created for the active sheet with no stored data. Because
            // AddOrUpdate runs on every call, that model is registered and is later included in
            // GetDynamicData and the save.
            if (_dynSheetModels.IsExists(sheetID))
            {
                dynSheetModel = _dynSheetModels[sheetID];
            }
            else
            {
                dynSheetModel = new DynamicSheetModel(CurrentWorkbook, CurrentWorkbook.ActiveSheet, null);
            }
            _dynSheetModels.AddOrUpdate(sheetID, dynSheetModel);
            return dynSheetModel;
        }

        /// <summary>
        /// 获取动态范围
        /// </summary>
        /// <returns></returns>
        public DynamicRangeModel GetActiveRangeModel()
        {
            var dynSheetModel = this.GetActiveSheetModel();
            if (dynSheetModel == null)
 	        {
                return null;
 	        }
            return dynSheetModel.GetActiveRangeModel();
        }

        /// <summary>
        /// 当前抵消类型
        /// </summary>
        /// <returns></returns>
        public int GetActiveEliminationTypeID()
        {
            Guid sheetID = CurrentWorkbook.ActiveSheet.FSheetID;
            return this.GetEliminationTypeID(sheetID);
        }

        /// <summary>
        /// 获取sheet的抵消类型
        /// </summary>
        /// <param name="sheetId"></param>
        /// <returns></returns>
        public int GetEliminationTypeID(Guid sheetId)
        {
            // Returns 0 when the sheet has no model or no ranges, and otherwise the type of the
            // first range only.
            int elimTypeID = 0;

            if (_dynSheetModels.IsExists(sheetId))
            {
                var sheetModel = _dynSheetModels[sheetId];
                if (sheetModel.RangeList.Count > 0)
                {
                    elimTypeID = sheetModel.RangeList[0].EliminationTypeID;
                }
            }

            return elimTypeID;
        }

        /// <summary>
        /// 从内存中取动态模型数据
        /// </summary>
        /// <returns></returns>
        public List<DynamicObject> GetDynamicData()
        {
            var lst = new List<DynamicObject>();
            foreach (var sheetModel in DynamicSheetModels)
            {
                var dyn = sheetModel.GetDynamicData(DynamicDataBusinessInfo);
                // Sheet models that return null are left out, so the list can be shorter than
                // DynamicSheetModels.
                if (dyn != null)
                {
                    lst.Add(dyn);
                }
            }
            return lst;
        }

        /// <summary>
        /// 从数据库读取当前动态报表数据
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] GetReportDynamicDataFromDB()
        {
            var opt = new BusinessDataServiceProxy();
            var parameter = new QueryBuilderParemeter()
            {
                FormId = "CR_DynamicRptData",
                FilterClauseWihtKey = string.Format("FRptID='{0}'", CurrentWorkbook.FRptID.ToString())
            };
            return opt.Load(DynamicDataBusinessInfo.GetDynamicObjectType(), parameter);
        }

        /// <summary>
        /// 保存动态模型数据
        /// </summary>
        public void SaveDynamicDataToDB()
        {
            var datas = this.GetDynamicData();
            // With nothing to save, no stored rows are read or deleted.
            if (datas.Count > 0)
            {
                var delIds = new List<object>();
                var dynsInDB = this.GetReportDynamicDataFromDB();

                // Stored rows of this report are only looked up when there is something to save;
                // unsaved rows (Id empty or "0") mark the stored row with the same sheet ID for
                // deletion.
                if (dynsInDB.Count() > 0)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        if (datas[i]["Id"].ToString() == "0" || ObjectUtils.IsNullOrEmptyOrWhiteSpace(datas[i]["Id"]))//主键默认Id,如果修改关键字段的主键名称可作为参数
                        {
                            // FirstOrDefault returns null when no stored row matches, and nothing
                            // is then marked.
                            var oldId = dynsInDB.Where(p => p["SheetID"].ToString() == datas[i]["SheetID"].ToString()).Select(w => w["Id"]).FirstOrDefault();
                            if (oldId != null && !delIds.Contains(oldId.ToString()))
                            {
                                delIds.Add(oldId.ToString());
                            }
                        }
                    }
                }
                var dataOpt = new BusinessDataServiceProxy();
                if (delIds.Count > 0)
                {
                    // Deletion runs before Save, so the replaced stored row of a sheet is gone
                    // before its new object is written.
                    dataOpt.Delete("CR_DynamicRptData", delIds.ToArray());
                }

                dataOpt.Save(this.DynamicDataBusinessInfo, datas.ToArray());
            }
        }

        /// <summary>
        /// 获取当前sheet动态范围方案组
        /// </summary>
        /// <param name="sheetId"></param>
        /// <returns></returns>
        public KDDynamicRangeSchemeGroup GetDynamicSheetScheme(Guid sheetId)
        {
            var rangeSchemes = new KDDynamicRangeSchemeGroup();

            // An unknown sheet gets a new empty group rather than null.
            if (this.DynamicSheetModels.IsExists(sheetId))
            {
                var model = this.DynamicSheetModels[sheetId];
                rangeSchemes = model.GetDynamicSheetScheme();
            }
            return rangeSchemes;
        }
    }
}
