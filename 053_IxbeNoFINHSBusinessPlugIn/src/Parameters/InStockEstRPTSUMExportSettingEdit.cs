/*
 * A dialog where the user picks the summary dimensions and, in expense-cost mode, the expense
 * items for exporting the multi-bill in-stock cost maintenance summary. When created, it reads
 * isExpCost, AcctgOrgId and ColumnFieldList from its open parameters and builds a map from report
 * column key to caption. It fills the FMULSELECTDIM combo with those FDIMKEYS keys that are report
 * columns. It then restores the choices this user last saved for this accounting org. On FEXPORT,
 * a successful check saves the choices under the same key and returns them to the parent as
 * comma-joined strings before the dialog closes; every other button closes it directly.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    /// <summary>
    /// 入库成本维护（多单据）按汇总维度设置
    /// </summary>
    [Description("入库成本维护（多单据）按汇总维度设置")]
    public class InStockEstRPTSUMExportSettingEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 汇总界面传过来的列表字段
        /// </summary>
        private List<ColumnField> _showColumns;

        /// <summary>
        /// A comma-separated list of candidate dimension keys, taken from the FDIMKEYS default
        /// value.
        /// </summary>
        protected string _dimeKeys;

        /// <summary>
        /// Maps report column key to caption. It filters both the combo options and any restored
        /// selection, and stays null when no columns were passed.
        /// </summary>
        protected Dictionary<string, LocaleValue> _dimeKeyNameDict;

        /// <summary>
        /// True only when the isExpCost open parameter is "1"; it controls whether expense items
        /// are shown and restored.
        /// </summary>
        private bool _isExpCost;

        /// <summary>
        /// The accounting org id, used as part of the saved-setting key.
        /// </summary>
        private long _acctgOrgId;

        /// <summary>
        /// The largest number of expense items an export accepts, limited to the range 1 to 10.
        /// </summary>
        private int _maxExpNum;

        /// <summary>
        /// 新建界面界面
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Each missing prerequisite returns early, leaving the combo empty and nothing
            // restored. _isExpCost stays false when these early exits happen, so AfterBindData
            // hides the expense field.
            IDynamicFormView parentFormView = this.View.ParentFormView;
            if (parentFormView == null)
            {
                return;
            }
            if (parentFormView.OpenParameter == null)
            {
                return;
            }
            if (this.View.OpenParameter == null)
            {
                return;
            }
            object paramValue = this.View.OpenParameter.GetCustomParameter("isExpCost");
            if (paramValue != null && paramValue.ToString() != "")
            {
                // Only "1" means expense-cost mode; any other non-empty value sets it to false.
                this._isExpCost = (paramValue.ToString() == "1" ? true : false);
            }
            paramValue = this.View.OpenParameter.GetCustomParameter("AcctgOrgId");
            if (paramValue == null)
            {
                return;
            }
            this._acctgOrgId = Convert.ToInt64(paramValue);
            paramValue = this.View.OpenParameter.GetCustomParameter("ColumnFieldList");
            if (paramValue == null)
            {
                return;
            }
            // The parameter must be a List<ColumnField>; any other type gives null and shows the
            // message below.
            this._showColumns = paramValue as List<ColumnField>;
            if (ListUtils.IsEmpty<ColumnField>(this._showColumns))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有获取到报表显示列字段信息，请确认！", "0034861000024895", SubSystemType.GL, new object[0]), MessageBoxType.Notice);
                return;
            }
            this._dimeKeys = this.View.Model.GetValue("FDIMKEYS").ToString();
            if (string.IsNullOrEmpty(this._dimeKeys) || string.IsNullOrWhiteSpace(this._dimeKeys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有获取到需要汇总的字段，请检查此业务对象的“汇总维度字段集合”字段的默认值！", "0034861000024896", SubSystemType.GL, new object[0]), MessageBoxType.Notice);
                return;
            }
            // Reads FEXPMAXNUM, defaulting to 5, then limits the result: 15 becomes 10, and 0 or
            // -3 become 5.
            this._maxExpNum = IxbeNo.FIN.Core.BillExtension.GetValue<int>(this.View.Model, "FEXPMAXNUM", 0, 5);
            if (this._maxExpNum > 10)
            {
                this._maxExpNum = 10;
            }
            if (this._maxExpNum <= 0)
            {
                this._maxExpNum = 5;
            }
            // The map must be built first, because both the combo fill and the restore step look
            // keys up in it.
            this.GetSumDimeKeyNameDict();
            this.SetMultiSelectDimeData();
            this.LoadSavedSetting();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Outside expense-cost mode, the expense picker is hidden and reset so no expense ids
            // are returned.
            if (!this._isExpCost)
            {
                this.View.GetControl("FMULEXPID").Visible = false;
                this.View.Model.SetValue("FMULEXPID", 0);
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.ToUpperInvariant() == "FEXPORT")
            {
                if (!this.Check())
                {
                    return;
                }

                // The key is per user and per accounting org; for example, user 100 in org 1 gives
                // "100&1". LoadSavedSetting builds the same key.
                string multiDimeSaveKey = string.Format("{0}&{1}", base.Context.UserId, 
                    this._acctgOrgId);
                //保存多维度分析选择项
                UserParamterServiceHelper.Save(base.Context, this.View.BusinessInfo, this.View.Model.DataObject,
                this.View.Model.BusinessInfo.GetForm().Id, base.Context.UserId, multiDimeSaveKey);


                // FMULSELECTDIM holds the chosen dimension keys as one comma-separated string.
                string multiSelectDimeKeys = IxbeNo.FIN.Core.BillExtension.GetValue<string>(this.View.Model, "FMULSELECTDIM", 0, string.Empty);
                DynamicObjectCollection expColl = this.View.Model.GetValue("FMULEXPID") as DynamicObjectCollection;
                string expIds = string.Empty;
                if (!ListUtils.IsEmpty<DynamicObject>(expColl))
                {
                    // Each selected expense row supplies FMULEXPID_Id, and the ids are joined, so
                    // 12 and 15 give "12,15". The result stays empty when nothing is selected.
                    List<long> expLst = expColl.Select(p => Convert.ToInt64(p["FMULEXPID_Id"])).ToList();
                    expIds = string.Join<long>(",", expLst.ToArray());
                }

                Dictionary<string, object> paramettes = new Dictionary<string, object>();
                paramettes.Add("multiSelectDimeKeys", multiSelectDimeKeys);
                paramettes.Add("multiSelectExpIds", expIds);
                // The parent receives exactly two entries: the dimension keys and the expense ids.
                this.View.ReturnToParentWindow(paramettes);
            }
            // Reached for every button except an FEXPORT click whose check fails, which returns
            // earlier and keeps the dialog open.
            this.View.Close();
        }

        /// <summary>
        /// 获取需要导出的字段对应的字段名称
        /// </summary>
        protected virtual void GetSumDimeKeyNameDict()
        {
            if (ListUtils.IsEmpty<ColumnField>(this._showColumns))
            {
                return;
            }
            // A duplicate column key would make Add throw.
            this._dimeKeyNameDict = new Dictionary<string, LocaleValue>();
            foreach (var cf in this._showColumns)
            {
                this._dimeKeyNameDict.Add(cf.Key, cf.Caption);
            }
        }

        /// <summary>
        /// 设置下拉框选择选项
        /// </summary>
        private void SetMultiSelectDimeData()
        {
            // Keys that are not report columns are dropped. Each kept key serves as both id and
            // value, with the column caption as its text, and the FDIMKEYS order is kept. For
            // example, "FMATERIALID,FLOT" with only FMATERIALID among the columns gives one item.
            List<EnumItem> items = new List<EnumItem>();
            if (string.IsNullOrEmpty(this._dimeKeys) || string.IsNullOrWhiteSpace(this._dimeKeys))
            {
                return;
            }
            List<string> dimeKeyLst = this._dimeKeys.Split(',').ToList();
            if (ListUtils.IsEmpty<string>(dimeKeyLst))
            {
                return;
            }
            LocaleValue caption = null;
            foreach (var key in dimeKeyLst)
            {
                if (_dimeKeyNameDict.TryGetValue(key, out caption))
                {
                    var item = new EnumItem();
                    item.EnumId = key;
                    item.Value = key;
                    item.Caption = caption;
                    items.Add(item);
                }
            }
            var comboFieldEditor = this.View.GetControl<ComboFieldEditor>("FMULSELECTDIM");
            comboFieldEditor.SetComboItems(items);
        }

        /// <summary>
        /// 加载已保存的设置值
        /// </summary>
        protected virtual void LoadSavedSetting()
        {
            string multiDimeSaveKey = string.Format("{0}&{1}", base.Context.UserId, 
                this._acctgOrgId);
            DynamicObject saveObj = null;
            saveObj = UserParamterServiceHelper.Load(base.Context,
                this.View.Model.BusinessInfo, base.Context.UserId, this.View.Model.BusinessInfo.GetForm().Id,
                multiDimeSaveKey);
            if (saveObj != null)
            {
                //保存的索引
                string savedSelectedIndex = saveObj["FMULSELECTDIM"].ToString();
                this.SetMultiDimeData(savedSelectedIndex);
                DynamicObjectCollection expCollection = saveObj["FMULEXPID"] as DynamicObjectCollection;
                // Expense choices are restored only in expense-cost mode, so they cannot return to
                // a hidden field.
                if (!ListUtils.IsEmpty<DynamicObject>(expCollection) && _isExpCost)
                {
                    this.View.Model.SetValue("FMULEXPID", expCollection);
                }
            }
            // When nothing was restored, or the filter removed everything, FMATERIALID becomes the
            // default selection.
            string defaultIndex = IxbeNo.FIN.Core.BillExtension.GetValue<string>(this.View.Model, "FMULSELECTDIM", 0, string.Empty);
            if (StringUtils.IsEmpty(defaultIndex))
            {
                this.View.Model.SetValue("FMULSELECTDIM", "FMATERIALID");
            }
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        protected virtual bool Check()
        {
            string multiSelectDimeKeys = IxbeNo.FIN.Core.BillExtension.GetValue<string>(this.View.Model, "FMULSELECTDIM", 0, string.Empty);
            if (StringUtils.IsEmpty(multiSelectDimeKeys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("汇总维度选择为空，请至少选择一个！", "0034861000020507", SubSystemType.GL, new object[0]));
                return false;
            }
            DynamicObjectCollection expCollection = this.View.Model.GetValue("FMULEXPID") as DynamicObjectCollection;
            // Expense items are optional; only an excessive count is rejected.
            if (ListUtils.IsEmpty<DynamicObject>(expCollection))
            {
                return true;
            }
            // With a limit of 5, for example, selecting six expense items fails the check.
            if (expCollection.Count > this._maxExpNum)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的费用项目个数不能超过{0}个", "0034861000024898", SubSystemType.GL, new object[0]),
                    this._maxExpNum));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置维度数据
        /// </summary>
        /// <param name="value"></param>
        private void SetMultiDimeData(string value)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            // Keeps only the saved keys that exist in the column map; for example,
            // "FMATERIALID,FOLD" becomes "FMATERIALID" when FOLD is no longer a column.
            List<string> indexList = value.Split(',').ToList();
            if (ListUtils.IsEmpty<string>(indexList))
            {
                return;
            }
            string selectDimKeys = string.Empty;
            List<string> itemLst = new List<string>();
            foreach (var key in indexList)
            {
                if (_dimeKeyNameDict.ContainsKey(key))
                {
                    itemLst.Add(key);
                }
            }
            selectDimKeys = string.Join(",", itemLst.ToArray());
            this.View.Model.SetValue("FMULSELECTDIM", selectDimKeys);
        }
    }
}
