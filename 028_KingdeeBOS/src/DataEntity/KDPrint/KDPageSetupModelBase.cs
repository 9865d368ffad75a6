/*
 * Holds the page setup for printing a list: margins, paper kind and size, orientation, header and
 * footer text, free-layout cell sizes, title columns and the selected list groups. Init, run from
 * the constructor, fills the option lists from enum constants by reflection and applies the
 * defaults through the property setters. Changes to the paper name or orientation call the virtual
 * SetPaperSize, which derived classes can override to compute a size, and several setters raise
 * change notifications through the base class. LoadJson reads a saved setup key by key, and
 * ToJToken and ToJSONObject write it back under the same key names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using System.Drawing.Printing;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    public class KDPageSetupModelBase : NotificationObject, IKDPageSetupModel,IKDPageSetupPara, IKDListPageSetting
    {
        public int MaxRecords
        {
            get { return maxRecords; }
            set { maxRecords = value; }
        }

        public string BusinessObjectId { get; set; }

        /// <summary>
        /// 打印方案ID
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// Default for MaxRecords until a saved value is loaded or the property is set.
        /// </summary>
        int maxRecords = 10000;

        public KDPageSetupModelBase()
        {
            // Init calls property setters that call the virtual SetPaperSize, so an override in a
            // derived class runs here, before that class's own constructor body.
            Init();
        }

        string _printPages = "";
        bool _isPrintAll = true;
        bool _IsCustomPaper;
        /// <summary>
        /// Default margins of 150 at top and bottom and 100 at left and right, kept until LoadJson
        /// or a setter changes them.
        /// </summary>
        int bottomMargin = 150;
        int leftMargin = 100;
        int rightMargin = 100;
        int topMargin = 150;
        private int printingCellWidth = 120;

        public void Init()
        {
            // Lists every constant of LayoutWay by reading the enum's literal fields; the LINQ
            // query is deferred, so the reflection runs again each time the sequence is
            // enumerated.
            AutoStrategys =
                typeof(LayoutWay).GetFields().Where(layoutWay => layoutWay.IsLiteral).Select(
                    layoutWay => (LayoutWay)layoutWay.GetRawConstantValue());
            AutoStrategy = LayoutWay.FixedCellSize;

            PaperOrientations =
                typeof(PaperOrientationWay).GetFields().Where(paperOrientation => paperOrientation.IsLiteral).Select(
                    paperOrientation => (PaperOrientationWay)paperOrientation.GetRawConstantValue());
            // Goes through the PaperOrientation setter, which calls SetPaperSize only when the
            // value actually changes and the paper is not custom.
            PaperOrientation = PaperOrientationWay.Landscape;

            // Also deferred: each enumeration builds new PaperOrientationWayEntity objects, which
            // is why PaperOrientationEntity matches entries by Id rather than by reference.
            PaperOrientationEntitys =
               typeof(PaperOrientationWay).GetFields().Where(paperOrientation => paperOrientation.IsLiteral).Select(
                   paperOrientation => new PaperOrientationWayEntity((PaperOrientationWay)paperOrientation.GetRawConstantValue()));
            // The setter only copies the entity's Id into PaperOrientation when it differs, so
            // after the Landscape assignment above this changes nothing.
            PaperOrientationEntity = new PaperOrientationWayEntity(PaperOrientationWay.Landscape);

            // _paperName already holds 'A4', so this raises no PaperName notification, but it
            // still resolves the paper kind and calls SetPaperSize(A4).
            PaperName = "A4";
            this.IsShowListHeader = true;
            this.HeaderHeightData = 35;
            this.FooterHeightData = 35;
            this.ColumnHeaderRows = 1;
            CheckValues();
        }
        //校验值
        public void CheckValues()
        {
        }
        #region 页眉页脚内容

        public string HeaderLeft { get; set; }
        public string HeaderRight { get; set; }
        public string HeaderMiddle { get; set; }

        /// <summary>
        /// 第二页眉内容
        /// </summary>
        public string SecondHeaderData { get; set; }

        public string FooterLeft { get; set; }
        public string FooterRight { get; set; }
        public string FooterMiddle { get; set; }

        /// <summary>
        /// 页眉高度
        /// </summary>
        public int HeaderHeightData { get; set; }
        /// <summary>
        /// 页脚高度
        /// </summary>
        public int FooterHeightData { get; set; }

        #endregion

        #region 布局自适应

        public LayoutWay AutoStrategy { get; set; }
        public IEnumerable<LayoutWay> AutoStrategys { get; set; }

        public int PrintingCellWidth
        {
            get { return printingCellWidth; }
            set { printingCellWidth = value; }
        }

        private int printingCellHeight = 20;
        /// <summary>
        /// 自由打印的单元格高度
        /// </summary>
        public int PrintingCellHeight
        {
            get { return printingCellHeight; }
            set { printingCellHeight = value; }
        }
        /// <summary>
        /// 自由打印的单元格最大宽度
        /// </summary>

        public int PrintingCellMaxWidth { get; set; }
        /// <summary>
        /// 自由打印的单元格最大高度
        /// </summary>
        public int PrintingCellMaxHeight { get; set; }
        /// <summary>
        /// 自由打印的工作区横向格子数
        /// </summary>
        public int CellRows { get; set; }
        public bool IsShowListHeader { get; set; }
        public bool IsHeaderMerger { get; set; }
        public float PageScale { get; set; }


        public int ColumnHeaderRows { get; set; }

        public string PrintPages
        {
            get { return _printPages; }
            set { _printPages = value; }
        }

        public bool IsPrintAll
        {
            get { return _isPrintAll; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged, unlike the paper
                // and orientation setters.
                _isPrintAll = value;
                ChangedProperty("IsPrintAll");
            }
        }

        public IEnumerable<ListGroupModel> ListGroups { get; set; }
        public IEnumerable<object> SelectedListGroups { get; set; }
        #endregion

        #region 边距设置

        public int BottomMargin
        {
            get { return bottomMargin; }
            set { bottomMargin = value; }
        }
        public int LeftMargin
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }

        public int RightMargin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }

        public int TopMargin
        {
            get { return topMargin; }
            set { topMargin = value; }
        }
        #endregion

        #region 纸张设置

        List<string> _PaperNames = new List<string>();
        /// <summary>
        /// Filled lazily on the first read with the names of all PaperKind constants; 'Custom' is
        /// inserted at the front only when that name is not already in the list.
        /// </summary>
        public IEnumerable<string> PaperNames
        {
            get
            {
                if (_PaperNames.Count == 0)
                {
                    _PaperNames = typeof(PaperKind).GetFields().Where(pkd => pkd.IsLiteral).Select(
                                    pkd => (string)pkd.Name).ToList();
                }
                if (!_PaperNames.Contains("Custom"))
                {
                    //添加自定义纸张选项
                    _PaperNames.Insert(0, "Custom");
                }
                return _PaperNames;
            }
        }
        string _paperName = "A4";
        public string PaperName
        {
            get { return _paperName; }
            set
            {
                // Compared with the raw incoming value before any fallback, so assigning an
                // unknown name still counts as a change and raises PaperName.
                bool IschangeType = _paperName != value;
                _paperName = value;//永远以PaperName为准
                //打印控件支持的纸张类型
                List<PaperKind> plist = typeof(PaperKind).GetFields().Where(pkd => pkd.IsLiteral && pkd.Name == _paperName).Select(
                                    pkd => (PaperKind)pkd.GetRawConstantValue()).ToList();
                // No match: both the stored name and the kind fall back to A4.
                if (plist == null || plist.Count == 0)
                {
                    _paperName = "A4";
                    _paperKind = PaperKind.A4;
                }
                else
                {
                    _paperKind = plist[0];
                }
                // Custom paper keeps its own size, so SetPaperSize is called only for named kinds.
                if (_paperKind != PaperKind.Custom)
                {
                    SetPaperSize(_paperKind);
                }
                if (IschangeType)
                {
                    // Reading IsCustomPaper re-syncs it from _paperKind, which can raise an
                    // IsCustomPaper notification before the PaperName one.
                    if (IsCustomPaper)
                    {
                        SetPaperSize(PaperKind.A4);
                    }
                    ChangedProperty("PaperName");
                }

            }
        }

        private PaperKind _paperKind = PaperKind.A4;

        public bool IsCustomPaper
        {
            get
            {
                // The getter writes through the setter, so _IsCustomPaper mirrors whether
                // _paperKind is Custom, and merely reading the property raises IsCustomPaper when
                // that result differs from the stored flag.
                IsCustomPaper= _paperKind == PaperKind.Custom;
                return _IsCustomPaper;
            }
            set
            {
                if (_IsCustomPaper != value)
                {
                    _IsCustomPaper = value;
                    ChangedProperty("IsCustomPaper");
                }
            }
        }

        /// <summary>
        /// Empty here; derived classes can override it to set the paper dimensions for a kind. It
        /// is called from the PaperName and PaperOrientation setters, so an override sees the
        /// orientation current at that moment.
        /// </summary>
        protected virtual void SetPaperSize(PaperKind pk)
        {

        }

        /// <summary>
        /// 纸张高度（像素）
        /// </summary>
        public int paperheight
        {
            get;
            set;
        }
        /// <summary>
        /// 纸张宽度（像素）
        /// </summary>
        public int paperwidth
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field; the paperheightdm setter keeps paperheight in step with it.
        /// </summary>
        int _paperheightdm;
        public int paperheightdm
        {
            get { return _paperheightdm; }
            set
            {
                if (_paperheightdm != value)
                {
                    _paperheightdm = value;
                    // Derives the pixel height as value / 254 * 96, floored; e.g. 2970 gives
                    // 1122.52, stored as 1122. It runs only when the value changes, so assigning
                    // the same value again leaves a separately set paperheight alone.
                    paperheight = int.Parse(Math.Floor(paperheightdm / 254d * 96).ToString());
                    ChangedProperty("paperheightdm");
                }
            }
        }
        int _paperwidthdm;
        public int paperwidthdm
        {
            get
            {
                return _paperwidthdm;
            }
            set
            {
                if (_paperwidthdm != value)
                {
                    _paperwidthdm = value;
                    // Same derivation for the width: 2100 / 254 * 96 = 793.70, stored as 793.
                    paperwidth = int.Parse(Math.Floor(paperwidthdm / 254d * 96).ToString());
                    ChangedProperty("paperwidthdm");
                }
            }
        }

        public IEnumerable<PaperOrientationWay> PaperOrientations { get; set; }
        PaperOrientationWay _PaperOrientation;
        public virtual PaperOrientationWay PaperOrientation
        {
            get { return _PaperOrientation; }
            set
            {
                // Only a real change resizes and notifies; custom paper keeps its size, while a
                // named kind is recomputed through SetPaperSize with the new orientation.
                if (_PaperOrientation != value)
                {
                    _PaperOrientation = value;

                    if (!IsCustomPaper)
                    {
                        SetPaperSize(_paperKind);
                    }
                    ChangedProperty("PaperOrientation");
                }
            }
        }
        public IEnumerable<PaperOrientationWayEntity> PaperOrientationEntitys { get; set; }

        public PaperOrientationWayEntity PaperOrientationEntity
        {
            get
            {
                // A temporary entity is built from the current orientation just to get its Id; the
                // first entity with that Id is returned, or null when none matches.
                var items = PaperOrientationEntitys.Where(item => item.Id == new PaperOrientationWayEntity(this.PaperOrientation).Id);
                return items.FirstOrDefault();
            }
            set
            {
                // Only the entity's Id is kept, so assigning a different entity with the same Id
                // does nothing.
                if (this.PaperOrientation !=value .Id)
                {
                    this.PaperOrientation = value.Id;
                }
            }
        }
        /// <summary>
        /// 纸张方向是否纵向
        /// </summary>
        public bool IsPortrait
        {
            get { return PaperOrientation == PaperOrientationWay.Portrait; }
            set
            {
                // IsPortrait and IsLandscape are two views of the single PaperOrientation value:
                // setting either one to false selects the other orientation.
                if (value)
                    PaperOrientation = PaperOrientationWay.Portrait;
                else
                    PaperOrientation = PaperOrientationWay.Landscape;
            }
        }
        /// <summary>
        /// 纸张方向是否横向
        /// </summary>
        public bool IsLandscape
        {
            get { return PaperOrientation == PaperOrientationWay.Landscape; }
            set
            {
                if (value)
                    PaperOrientation = PaperOrientationWay.Landscape;
                else
                    PaperOrientation = PaperOrientationWay.Portrait;
            }
        }

        /// <summary>
        /// 纵向名称，多语言
        /// </summary>
        public string ProtraitName
        {
            get
            {
                // Takes the first entity as the portrait name, and LandscapeName takes the last,
                // so both depend on the order in which PaperOrientationEntitys yields its entries;
                // the enum name is used when the sequence is empty.
                var item=PaperOrientationEntitys.FirstOrDefault();
                if (item != null)
                {
                    return item.Name;
                }
                return PaperOrientationWay.Portrait.ToString();
            }
        }
        /// <summary>
        /// 横向名称，多语言
        /// </summary>
        public string LandscapeName
        {
            get
            {
                var item = PaperOrientationEntitys.LastOrDefault();
                if (item != null)
                {
                    return item.Name;
                }
                return PaperOrientationWay.Landscape.ToString();
            }
        }

        #endregion

        #region 行样式设置

        /// <summary>
        /// 列表标题行颜色，如果不需要颜色则设置透明即可
        /// </summary>
        public string ListHeaderColor
        {
            get { return "#FFD3D3D3"; }
            set { }
        }

        /// <summary>
        /// 单数行颜色
        /// </summary>

        public string ListSingleColor
        {
            get { return "#FFFFFFFF"; }
            set { }
        }
        /// <summary>
        /// 双数行颜色
        /// </summary>

        public string ListDoubleColor
        {
            get { return "#FFFFFFFF"; }
            set { }
        }

        /// <summary>
        /// 报表中的合计行颜色
        /// </summary>

        public string ReportTeamColor
        {
            get { return "#FFC8C8C8"; }
            set { }
        }
        /// <summary>
        /// 附录分割线颜色
        /// </summary>

        public string LineColor
        {
            get { return "#FFD3D3D3"; }
            set { }
        }
        #endregion

        #region 标题设置

        /// <summary>
        /// Default number of title columns until TitleColCount is set or loaded.
        /// </summary>
        int titleColCount = 3;
        /// <summary>
        /// 标题列数
        /// </summary>
        public int TitleColCount
        {
            get { return titleColCount; }
            set { titleColCount = value; }
        }

        /// <summary>
        /// 是否每页打印
        /// </summary>
        public bool IsShowTitlePerPage
        {
            get;
            set;
        }
        #endregion

        #region 保存与读取

        public void LoadJson(JSONObject printSetupValue)
        {
            // Converted through its JSON text into a JToken, then handled by the overload below,
            // which turns it back into a JSONObject for keyed reads.
            JToken jsonvalue = JToken.Parse(printSetupValue.ToJSONString());
            LoadJson(jsonvalue);
        }

        public void LoadJson(JToken printSetupValue)
        {
            // Anything but a JSON object, such as an array or a null token, is ignored without
            // error and leaves the current settings as they are.
            if (printSetupValue.Type != JTokenType.Object)
            {
                return;
            }
            JSONObject jobj = JSONObject.Parse(printSetupValue.ToString());
            // Each optional setting is applied only when its key is present, so a partial setup
            // keeps the current values for the keys it lacks.
            if (jobj.ContainsKey("BottomMargin"))
            {
                BottomMargin = jobj.GetValue("BottomMargin", 0);
            }
            if (jobj.ContainsKey("PaperOrientation"))
            {
                // Orientation is applied before PaperName, so the SetPaperSize call made by the
                // PaperName setter already sees the loaded orientation.
                PaperOrientation = (PaperOrientationWay)jobj.GetValue("PaperOrientation", 1);
            }
            if (jobj.ContainsKey("LeftMargin"))
            {
                LeftMargin = jobj.GetValue("LeftMargin", 0);
            }
            if (jobj.ContainsKey("PaperName"))
            {
                PaperName = jobj.GetValue("PaperName", "A4");
                // For custom paper the stored sizes are read; paperheight and paperwidth come
                // after paperheightdm and paperwidthdm, so they overwrite what those setters
                // derive.
                if (_paperKind == PaperKind.Custom)
                {
                    paperheightdm = jobj.GetValue("paperheightdm", 0);
                    paperwidthdm = jobj.GetValue("paperwidthdm", 0);

                    paperheight = jobj.GetValue("paperheight", 0);
                    paperwidth = jobj.GetValue("paperwidth", 0);

                }
            }
            if (jobj.ContainsKey("RightMargin"))
            {
                RightMargin = jobj.GetValue("RightMargin", 0);
            }
            if (jobj.ContainsKey("TopMargin"))
            {
                TopMargin = jobj.GetValue("TopMargin", 0);
            }
            if (jobj.ContainsKey("PrintPages"))
            {
                PrintPages = jobj.GetValue("PrintPages", "");
            }
            if (jobj.ContainsKey("AutoStrategy"))
            {
                AutoStrategy = (LayoutWay)jobj.GetValue("AutoStrategy", 0);
            }
            if (jobj.ContainsKey("PrintingCellWidth"))
            {
                PrintingCellWidth = jobj.GetValue("PrintingCellWidth", 0);
            }
            if (jobj.ContainsKey("PrintingCellHeight"))
            {
                PrintingCellHeight = jobj.GetValue("PrintingCellHeight", 0);
            }
            if (jobj.ContainsKey("PrintingCellMaxWidth"))
            {
                PrintingCellMaxWidth = jobj.GetValue("PrintingCellMaxWidth", 0);
            }
            if (jobj.ContainsKey("PrintingCellMaxHeight"))
            {
                PrintingCellMaxHeight = jobj.GetValue("PrintingCellMaxHeight", 0);
            }
            if (jobj.ContainsKey("IsShowListHeader"))
            {
                IsShowListHeader = jobj.GetValue("IsShowListHeader", true);
            }

            if (jobj.ContainsKey("IsPrintAll"))
            {
                IsPrintAll = jobj.GetValue("IsPrintAll", false);
            }
            if (jobj.ContainsKey("MaxRecords"))
            {
                MaxRecords = jobj.GetValue("MaxRecords", 0);
            }
            if (jobj.ContainsKey("HeaderHeightData"))
            {
                HeaderHeightData = jobj.GetValue("HeaderHeightData", 35);
            }
            if (jobj.ContainsKey("FooterHeightData"))
            {
                FooterHeightData = jobj.GetValue("FooterHeightData", 35);
            }


            // Header and footer texts are always reassigned: a missing or empty value is replaced
            // by a default template, e.g. '{title}' for the middle header, while HeaderLeft and
            // HeaderRight may stay empty.
            HeaderLeft = jobj.GetValue("HeaderLeft", "");
            HeaderMiddle = jobj.GetValue("HeaderMiddle", "");
            if (string.IsNullOrEmpty(HeaderMiddle))
            {
                HeaderMiddle = "{title}";
            }
            HeaderRight = jobj.GetValue("HeaderRight", "");
            FooterLeft = jobj.GetValue("FooterLeft", "");
            if (string.IsNullOrEmpty(FooterLeft))
            {
                // The default footer texts come from localized resource strings, with placeholders
                // such as {user}, {page}/{totalpages} and {date} {time} passed in as the format
                // argument.
                FooterLeft = string.Format(ResManager.LoadKDString("打印人:{0}","002013000008246",SubSystemType.BOS,new object[0]) , "{user}");
            }
            FooterMiddle = jobj.GetValue("FooterMiddle", "");
            if (string.IsNullOrEmpty(FooterMiddle))
            {
                FooterMiddle = string.Format(ResManager.LoadKDString("页码:{0}", "002013000008199", SubSystemType.BOS, new object[0]), "{page}/{totalpages}");
            }

            FooterRight = jobj.GetValue("FooterRight", "");
            if (string.IsNullOrEmpty(FooterRight))
            {
                FooterRight = string.Format(ResManager.LoadKDString("打印时间:{0}", "002013000008198", SubSystemType.BOS, new object[0]), "{date} {time}");
            }
            if (jobj.ContainsKey("IsShowTitlePerPage"))
            {
                IsShowTitlePerPage = jobj.GetValue("IsShowTitlePerPage", true);
            }
            if (jobj.ContainsKey("TitleColCount"))
            {
                TitleColCount = jobj.GetValue("TitleColCount", 0);
            }
            // A missing key leaves SelectedListGroups as it was; a present key replaces it
            // completely.
            var selectedGroups = jobj.GetValue<JSONArray>("SelectedListGroups", null);
            if (selectedGroups != null)
            {
                List<object> newselectedGroups = new List<object>();
                // Each saved code is matched to ListGroups by Code, keeping the ListGroupModel;
                // codes with no match are dropped and the results follow the saved order.
                // ListGroups must be set before loading, since Join throws on a null sequence.
                var values = selectedGroups.Join(ListGroups, selectedLG => (string)selectedLG, LG => LG.Code, (selectedLG, LG) => LG);
                foreach (var item in values)
                {
                    newselectedGroups.Add(item);
                }
                SelectedListGroups = newselectedGroups;
            }


        }

        public JSONObject ToJSONObject()
        {
            var value = ToJToken();
            // Built as a JToken first, then parsed back from its text into a JSONObject.
            JSONObject json = JSONObject.Parse(value.ToString());
            return json;
        }

        public JToken ToJToken()
        {
            // Uses the key names LoadJson reads; CellRows, IsHeaderMerger, PageScale,
            // ColumnHeaderRows and SecondHeaderData are not written.
            JSONObject valueJson = new JSONObject();
            valueJson.Add("BottomMargin", BottomMargin);
            valueJson.Add("PaperOrientation", (int)this.PaperOrientation);
            valueJson.Add("LeftMargin", LeftMargin);
            valueJson.Add("paperheightdm", paperheightdm);
            valueJson.Add("paperwidthdm", paperwidthdm);

            valueJson.Add("paperheight", paperheight);
            valueJson.Add("paperwidth", paperwidth);

            valueJson.Add("PaperName", PaperName);
            valueJson.Add("RightMargin", RightMargin);
            valueJson.Add("TopMargin", TopMargin);
            valueJson.Add("PrintPages", PrintPages);
            valueJson.Add("AutoStrategy", (int)AutoStrategy);
            valueJson.Add("PrintingCellWidth", PrintingCellWidth);
            valueJson.Add("PrintingCellHeight", PrintingCellHeight);
            valueJson.Add("PrintingCellMaxWidth", PrintingCellMaxWidth);
            valueJson.Add("PrintingCellMaxHeight", PrintingCellMaxHeight);
            valueJson.Add("IsShowListHeader", IsShowListHeader);
            valueJson.Add("IsPrintAll", IsPrintAll);
            valueJson.Add("MaxRecords", MaxRecords);

            valueJson.Add("HeaderLeft", HeaderLeft);
            valueJson.Add("HeaderRight", HeaderRight);
            valueJson.Add("HeaderMiddle", HeaderMiddle);
            valueJson.Add("HeaderHeightData", HeaderHeightData);
            valueJson.Add("FooterLeft", FooterLeft);
            valueJson.Add("FooterRight", FooterRight);
            valueJson.Add("FooterMiddle", FooterMiddle);
            valueJson.Add("FooterHeightData", FooterHeightData);

            valueJson.Add("IsShowTitlePerPage", IsShowTitlePerPage);
            valueJson.Add("TitleColCount", TitleColCount);
            if (this.SelectedListGroups != null)
            {
                // Stores the groups as codes: ListGroupModel items become their Code, and other
                // items are written as they are.
                valueJson.Add("SelectedListGroups", this.SelectedListGroups.Select(g => g is ListGroupModel ? ((ListGroupModel)g).Code : g).ToArray());
            }
            // The JSONObject is serialized and reparsed to return a Newtonsoft JToken.
            return JToken.Parse(valueJson.ToJSONString());
        }

        public string GetGroups()
        {
            // Null yields an empty string; so does an empty sequence, since nothing gets appended.
            if (SelectedListGroups == null)
            {
                return string.Empty;
                
            }
            var b = new StringBuilder();
            // Each element is cast to ListGroupModel, so the sequence must hold only that type
            // here; codes A and B build 'A,B,' and the trailing comma is then removed, giving
            // 'A,B'.
            foreach (ListGroupModel item in SelectedListGroups)
            {
                b.Append(item.Code + ",");
            }
            if (b.Length != 0)
            {
                b.Remove(b.Length - 1, 1);
 
            }
            return b.ToString();
        }
        #endregion
    }
}
