/*
 * Holds the page and layout settings for printing a list (paper, margins, scale, header and footer
 * text, cell sizes and colours) as a data contract, and moves them to and from JSON. The
 * constructor runs Init, which fills A4 portrait defaults when PaperName is blank and then runs
 * CheckValues. LoadJson copies known keys from a JSON object and also ends in CheckValues, so both
 * paths leave the settings normalized. CheckValues replaces out-of-range numbers and blank or
 * transparent colours, fills empty header and footer slots with placeholder templates, and derives
 * HeaderHeightData and FooterHeightData. ToJToken and ToJSONObject write the settings back out,
 * adding the computed paperheight and paperwidth.
 */
using System;
using System.Runtime.Serialization;
using Kingdee.BOS.JSON;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    [DataContract]
    public class KDListPageSettingBase : IKDListPageSetting
    {
        /// <summary>
        /// Backing field for PaperOrientation. The setter compares against it, so IsPortrait and
        /// IsLandscape are recomputed only when the value actually changes.
        /// </summary>
        private PaperOrientationWay _PaperOrientation;

        /// <summary>
        /// Raw value behind PrintingCellHeight. It keeps whatever was written, but the getter never
        /// returns less than 21.
        /// </summary>
        private int _PrintingCellHeight = 21;

        public KDListPageSettingBase()
        {
            Init();
        }

        /// <summary>
        /// Defaults are applied only when PaperName is blank, so calling Init again on a configured
        /// object changes only what CheckValues corrects. CellRows is not set here: it starts at 0,
        /// and CheckValues turns that into 1.
        /// </summary>
        public void Init()
        {
            KDListPageSettingBase ps = this;

            if (string.IsNullOrWhiteSpace(ps.PaperName))
            {
                // A4 and the orientation are set first, so the paper size fields follow the chosen
                // orientation before the margins and other defaults.
                SetDefaultOrientation(PaperOrientationWay.Portrait);
                ps.IsCustomPaper = false;
                ps.LeftMargin = 15;
                ps.RightMargin = 15;
                ps.TopMargin = 5;
                ps.BottomMargin = 5;
                ps.IsPrintAll = true;
                ps.PrintPages = "";
                ps.IsShowListHeader = true;
                ps.IsHeaderMerger = false;
                ps.MaxRecords = 10000;

                ps.HeaderLeft = "";
                ps.HeaderMiddle = "";
                ps.HeaderRight = "";
                ps.FooterLeft = "";
                ps.FooterMiddle = "";
                ps.FooterRight = "";

                ps.PrintingCellWidth = 120;
                ps.PrintingCellHeight = 21;
                ps.PrintingCellMaxWidth = 0;
                ps.PrintingCellMaxHeight = 0;
                ps.ListHeaderColor = "#FFD3D3D3";
                ps.ListSingleColor = "#FFFFFFFF";
                ps.ListDoubleColor = "#FFFFFFFF";
                ps.ReportTeamColor = "#FFC8C8C8";
                ps.LineColor = "#FFD3D3D3";

                ps.TitleColCount = 3;
                ps.IsShowTitlePerPage = true;

                ps.PageScale = 1f;
                ps.ColumnHeaderRows = 1;
                ps.UseWatermark = false;
            }

            // Runs on every Init, whether or not defaults were applied, so a deserialized or
            // partly filled object is normalized too.
            CheckValues();
        }

        /// <summary>
        /// Fills PaperName, PaperOrientation and both size fields for A4. The larger value 2969
        /// goes to height in portrait and to width otherwise. For example, Landscape gives
        /// paperwidthdm 2969 and paperheightdm 2100.
        /// </summary>
        private void SetDefaultOrientation(PaperOrientationWay way)
        {
            KDListPageSettingBase ps = this;
            int lmm = 2969;
            int smm = 2100;
            ps.PaperOrientation = way;
            ps.PaperName = "A4";
            if (way == PaperOrientationWay.Portrait)
            {
                ps.paperheightdm = lmm;
                ps.paperwidthdm = smm;
            }
            else
            {
                ps.paperheightdm = smm;
                ps.paperwidthdm = lmm;
            }
        }
        /// <summary>
        /// Normalizes the settings in place and recomputes the header and footer heights. It is
        /// virtual so subclasses can add checks. It is the last step of both Init and LoadJson, so
        /// every value those two write passes through these rules.
        /// </summary>
        public virtual void CheckValues()
        {
            // Accepts 1 to 9 rows per cell. Zero, negatives and 10 or more become 1.
            if (CellRows < 1 || CellRows > 9)
            {
                CellRows = 1;
            }
            if (PrintingCellHeight <= 0)
            {
                PrintingCellHeight = 21;
            }
            if (PrintingCellWidth <= 0)
            {
                // The fallback width here is 100, while Init's default width is 120.
                PrintingCellWidth = 100;
            }
            // NaN and 0 are replaced by 1. Any other value, including a negative one, is kept.
            if (!IsValidPageScale())
            {
                PageScale = 1f;
            }
            // Merged headers force a single column header row. Otherwise 1 to 100 rows are kept.
            if (ColumnHeaderRows < 1 || ColumnHeaderRows > 100 || IsHeaderMerger)
            {
                ColumnHeaderRows = 1;
            }
            // Only null or empty slots are replaced, so a whitespace-only slot survives and is
            // later treated as empty by IsEmptyTitle. The {title}, {user}, {page}, {totalpages},
            // {date} and {time} tokens stay in the text as placeholders. The footer templates are
            // localized labels with the token inserted through string.Format.
            if (string.IsNullOrEmpty(HeaderMiddle))
            {
                HeaderMiddle = "{title}";
            }
            if (string.IsNullOrEmpty(FooterLeft))
            {
                FooterLeft = string.Format(ResManager.LoadKDString("打印人:{0}", "002013000008246", SubSystemType.BOS), "{user}");
            }
            if (string.IsNullOrEmpty(FooterMiddle))
            {
                FooterMiddle = string.Format(ResManager.LoadKDString("页码:{0}", "002013000008199", SubSystemType.BOS), "{page}/{totalpages}");
            }
            if (string.IsNullOrEmpty(FooterRight))
            {
                FooterRight = string.Format(ResManager.LoadKDString("打印时间:{0}", "002013000008198", SubSystemType.BOS), "{date} {time}");
            }
            // A blank colour, or the word transparent in any letter case, is replaced by its
            // default, so none of these five colours is left blank or transparent.
            if (string.IsNullOrWhiteSpace(LineColor) || "transparent".Equals(LineColor, StringComparison.OrdinalIgnoreCase))
            {
                LineColor = "#FFD3D3D3";
            }
            if (string.IsNullOrWhiteSpace(ListHeaderColor) || "transparent".Equals(ListHeaderColor, StringComparison.OrdinalIgnoreCase))
            {
                ListHeaderColor = "#FFD3D3D3";
            }
            if (string.IsNullOrWhiteSpace(ListSingleColor) || "transparent".Equals(ListSingleColor, StringComparison.OrdinalIgnoreCase))
            {
                ListSingleColor = "#FFFFFFFF";
            }
            if (string.IsNullOrWhiteSpace(ListDoubleColor) || "transparent".Equals(ListDoubleColor, StringComparison.OrdinalIgnoreCase))
            {
                ListDoubleColor = "#FFFFFFFF";
            }
            if (string.IsNullOrWhiteSpace(ReportTeamColor) || "transparent".Equals(ReportTeamColor, StringComparison.OrdinalIgnoreCase))
            {
                ReportTeamColor = "#FFC8C8C8";
            }
            // Height is 1 when all three slots are blank or {empty}, otherwise 35. HeaderMiddle
            // was just filled if it was empty, so the header collapses only when it is whitespace
            // or {empty}. For example, HeaderMiddle "{EMPTY}" with HeaderLeft and HeaderRight both
            // "" gives 1.
            if (IsEmptyTitle(HeaderLeft) && IsEmptyTitle(HeaderMiddle) && IsEmptyTitle(HeaderRight))
            {
                HeaderHeightData = 1;
            }
            else
            {
                HeaderHeightData = 35;
            }
            // All three footer slots were filled above if they were empty, so the footer drops to
            // 1 only when each one is whitespace or {empty}.
            if (IsEmptyTitle(FooterLeft) && IsEmptyTitle(FooterMiddle) && IsEmptyTitle(FooterRight))
            {
                FooterHeightData = 1;
            }
            else
            {
                FooterHeightData = 35;
            }
        }

        /// <summary>
        /// True for null, empty, whitespace, or {empty} in any letter case.
        /// </summary>
        private static bool IsEmptyTitle(string title)
        {
            return "{empty}".Equals(title, StringComparison.OrdinalIgnoreCase) || string.IsNullOrWhiteSpace(title);
        }

        /// <summary>
        /// Returns false for NaN, 0 and 1. CheckValues then writes 1 in each case, so only NaN and
        /// 0 actually change.
        /// </summary>
        private bool IsValidPageScale()
        {
            return !float.IsNaN(PageScale) && PageScale != 1f && PageScale != 0f;
        }

        [DataMember]
        public string PaperName { get; set; }

        [DataMember]
        public bool IsCustomPaper { get; set; }

        /// <summary>
        /// Paper height in the same units as the A4 defaults of 2100 by 2969. The paperheight and
        /// paperwidth properties convert these values.
        /// </summary>
        [DataMember]
        public int paperheightdm { get; set; }

        [DataMember]
        public int paperwidthdm { get; set; }

        [DataMember]
        public int LeftMargin { get; set; }

        [DataMember]
        public int RightMargin { get; set; }

        [DataMember]
        public int TopMargin { get; set; }

        [DataMember]
        public int BottomMargin { get; set; }


        [DataMember]
        public float PageScale { get; set; }

        [DataMember]
        public bool IsPrintAll { get; set; }

        [DataMember]
        public string PrintPages { get; set; }

        [DataMember]
        public bool IsShowListHeader { get; set; }

        [DataMember]
        public bool IsHeaderMerger { get; set; }

        [DataMember]
        public int MaxRecords { get; set; }

        /// <summary>
        /// BusinessObjectId and PageId are data members, but LoadJson never reads them and ToJToken
        /// never writes them.
        /// </summary>
        [DataMember]
        public string BusinessObjectId { get; set; }

        [DataMember]
        public string PageId { get; set; }

        /// <summary>
        /// Derived by CheckValues from the header slots, giving 1 or 35. ToJToken writes it to
        /// JSON, but LoadJson does not read it back.
        /// </summary>
        [DataMember]
        public int HeaderHeightData { get; set; }

        [DataMember]
        public int FooterHeightData { get; set; }

        [DataMember]
        public string HeaderLeft { get; set; }

        [DataMember]
        public string HeaderRight { get; set; }

        [DataMember]
        public string HeaderMiddle { get; set; }

        [DataMember]
        public string FooterLeft { get; set; }

        [DataMember]
        public string FooterRight { get; set; }

        [DataMember]
        public string FooterMiddle { get; set; }

        [DataMember]
        public int PrintingCellWidth { get; set; }

        [DataMember]
        public int CellRows { get; set; }

        /// <summary>
        /// The getter clamps to a minimum of 21, so a stored 0, a negative or 15 all read as 21.
        /// The raw value stays in _PrintingCellHeight.
        /// </summary>
        [DataMember]
        public int PrintingCellHeight
        {
            get
            {
                int result = _PrintingCellHeight;
                if (result < 21)
                {
                    result = 21;
                }
                return result;
            }
            set
            {
                _PrintingCellHeight = value;
            }
        }

        [DataMember]
        public int PrintingCellMaxWidth { get; set; }

        [DataMember]
        public int PrintingCellMaxHeight { get; set; }

        /// <summary>
        /// Computed as paperheightdm × 0.96 / 2.54, rounded to the nearest integer with ties going
        /// to even. For example, 2969 gives 1122.1, which becomes 1122. It is not a data member, so
        /// only ToJToken emits it.
        /// </summary>
        public int paperheight
        {
            get
            {
                return int.Parse(Math.Round((double)paperheightdm / 2.54 * 0.96, 0).ToString());
            }
        }

        /// <summary>
        /// Same conversion applied to paperwidthdm. The A4 portrait default of 2100 gives 793.7,
        /// which becomes 794.
        /// </summary>
        public int paperwidth
        {
            get
            {
                return int.Parse(Math.Round((double)paperwidthdm / 2.54 * 0.96, 0).ToString());
            }
        }

        [DataMember]
        public int TitleColCount { get; set; }

        [DataMember]
        public bool IsShowTitlePerPage { get; set; }

        [DataMember]
        public string ListHeaderColor { get; set; }

        [DataMember]
        public string ListSingleColor { get; set; }

        [DataMember]
        public string ListDoubleColor { get; set; }

        [DataMember]
        public string ReportTeamColor { get; set; }

        [DataMember]
        public string LineColor { get; set; }

        [DataMember]
        public int ColumnHeaderRows { get; set; }

        /// <summary>
        /// Setting the same value again does nothing. A change updates IsPortrait and IsLandscape
        /// to match; within this class, only this setter sets them.
        /// </summary>
        [DataMember]
        public virtual PaperOrientationWay PaperOrientation
        {
            get
            {
                return _PaperOrientation;
            }
            set
            {
                if (_PaperOrientation != value)
                {
                    _PaperOrientation = value;
                    IsPortrait = _PaperOrientation == PaperOrientationWay.Portrait;
                    IsLandscape = _PaperOrientation == PaperOrientationWay.Landscape;
                }
            }
        }

        /// <summary>
        /// Kept in step with PaperOrientation by its setter, but it can also be written directly,
        /// in which case it may disagree with the orientation.
        /// </summary>
        [DataMember]
        public bool IsPortrait { get; set; }

        [DataMember]
        public bool IsLandscape { get; set; }

        [DataMember]
        public bool UseWatermark { get; set; }

        /// <summary>
        /// Turns the JSONObject into JSON text, parses that into a JToken, and hands it to the
        /// JToken overload.
        /// </summary>
        public void LoadJson(JSONObject printSetupValue)
        {
            JToken pv = JToken.Parse(printSetupValue.ToJSONString());
            LoadJson(pv);
        }

        /// <summary>
        /// Anything other than a JSON object is ignored, and CheckValues is not run in that case.
        /// </summary>
        public void LoadJson(JToken printSetupValue)
        {
            if (printSetupValue.Type != JTokenType.Object)
            {
                return;
            }
            // Numeric and flag keys are applied only when present, so current values are kept
            // otherwise. Header, footer and colour keys and ColumnHeaderRows are always assigned,
            // defaulting to empty or 1, and CheckValues then fills in the empty ones.
            JSONObject obj = JSONObject.Parse(printSetupValue.ToString());
            if (obj.ContainsKey("BottomMargin"))
            {
                BottomMargin = obj.GetValue("BottomMargin", 0);
            }
            if (obj.ContainsKey("PaperOrientation"))
            {
                // The stored integer is cast straight to the enum. Assigning it through the
                // property keeps IsPortrait and IsLandscape in step.
                PaperOrientation = (PaperOrientationWay)obj.GetValue("PaperOrientation", 1);
            }
            if (obj.ContainsKey("LeftMargin"))
            {
                LeftMargin = obj.GetValue("LeftMargin", 0);
            }
            if (obj.ContainsKey("PaperName"))
            {
                PaperName = obj.GetValue("PaperName", "A4");
                // Explicit sizes are read only for the paper name custom, matched in any letter
                // case, and missing size keys keep the current values. For any other name the
                // stored size stays as it is, so loading PaperOrientation alone does not swap
                // width and height.
                if ("custom".Equals(PaperName, StringComparison.OrdinalIgnoreCase))
                {
                    paperheightdm = obj.GetValue("paperheightdm", paperheightdm);
                    paperwidthdm = obj.GetValue("paperwidthdm", paperwidthdm);
                }
            }
            if (obj.ContainsKey("PageScale"))
            {
                PageScale = obj.GetValue("PageScale", 1f);
            }
            if (obj.ContainsKey("RightMargin"))
            {
                RightMargin = obj.GetValue("RightMargin", 0);
            }
            if (obj.ContainsKey("TopMargin"))
            {
                TopMargin = obj.GetValue("TopMargin", 0);
            }
            if (obj.ContainsKey("PrintPages"))
            {
                PrintPages = obj.GetValue("PrintPages", "");
            }
            if (obj.ContainsKey("PrintingCellWidth"))
            {
                PrintingCellWidth = obj.GetValue("PrintingCellWidth", 0);
            }
            if (obj.ContainsKey("PrintingCellHeight"))
            {
                // Assigned through the clamping property, so a loaded value below 21 still reads
                // back as 21.
                PrintingCellHeight = obj.GetValue("PrintingCellHeight", 0);
            }
            if (obj.ContainsKey("CellRows"))
            {
                CellRows = obj.GetValue("CellRows", 1);
            }
            if (obj.ContainsKey("PrintingCellMaxWidth"))
            {
                PrintingCellMaxWidth = obj.GetValue("PrintingCellMaxWidth", 0);
            }
            if (obj.ContainsKey("PrintingCellMaxHeight"))
            {
                PrintingCellMaxHeight = obj.GetValue("PrintingCellMaxHeight", 0);
            }
            if (obj.ContainsKey("IsShowListHeader"))
            {
                IsShowListHeader = obj.GetValue("IsShowListHeader", true);
            }
            if (obj.ContainsKey("IsHeaderMerger"))
            {
                IsHeaderMerger = obj.GetValue("IsHeaderMerger", false);
            }
            if (obj.ContainsKey("IsPrintAll"))
            {
                IsPrintAll = obj.GetValue("IsPrintAll", false);
            }
            if (obj.ContainsKey("MaxRecords"))
            {
                MaxRecords = obj.GetValue("MaxRecords", 0);
            }
            HeaderLeft = obj.GetValue("HeaderLeft", "");
            HeaderMiddle = obj.GetValue("HeaderMiddle", "");
            HeaderRight = obj.GetValue("HeaderRight", "");
            FooterLeft = obj.GetValue("FooterLeft", "");
            FooterMiddle = obj.GetValue("FooterMiddle", "");
            FooterRight = obj.GetValue("FooterRight", "");

            if (obj.ContainsKey("IsShowTitlePerPage"))
            {
                IsShowTitlePerPage = obj.GetValue("IsShowTitlePerPage", true);
            }
            if (obj.ContainsKey("TitleColCount"))
            {
                TitleColCount = obj.GetValue("TitleColCount", 0);
            }
            ListHeaderColor = obj.GetValue("ListHeaderColor", "");
            ListSingleColor = obj.GetValue("ListSingleColor", "");
            ListDoubleColor = obj.GetValue("ListDoubleColor", "");
            ReportTeamColor = obj.GetValue("ReportTeamColor", "");
            LineColor = obj.GetValue("LineColor", "");
            // Always assigned, defaulting to 1 when the key is absent, unlike the optional keys
            // above.
            ColumnHeaderRows = obj.GetValue("ColumnHeaderRows", 1);
            if (obj.ContainsKey("UseWatermark"))
            {
                UseWatermark = obj.GetValue("UseWatermark", false);
            }
            CheckValues();
        }

        /// <summary>
        /// Built from ToJToken by reparsing its JSON text, so both outputs carry the same keys.
        /// </summary>
        public JSONObject ToJSONObject()
        {
            JToken job = ToJToken();
            JSONObject obj = JSONObject.Parse(job.ToString());
            return obj;
        }

        /// <summary>
        /// Writes every setting LoadJson reads, plus the derived paperheight, paperwidth,
        /// HeaderHeightData and FooterHeightData. IsPortrait, IsLandscape, BusinessObjectId and
        /// PageId are left out. PaperOrientation is written as its integer value, matching the cast
        /// in LoadJson.
        /// </summary>
        public JToken ToJToken()
        {
            JSONObject obj = new JSONObject
                {
                    {"BottomMargin", BottomMargin},
                    {"PaperOrientation", (int) PaperOrientation},
                    {"LeftMargin", LeftMargin},
                    {"paperheightdm", paperheightdm},
                    {"paperwidthdm", paperwidthdm},
                    {"paperheight", paperheight},
                    {"paperwidth", paperwidth},
                    {"PageScale", PageScale},
                    {"CellRows", CellRows},
                    {"PaperName", PaperName},
                    {"RightMargin", RightMargin},
                    {"TopMargin", TopMargin},
                    {"PrintPages", PrintPages},
                    {"PrintingCellWidth", PrintingCellWidth},
                    {"PrintingCellHeight", PrintingCellHeight},
                    {"PrintingCellMaxWidth", PrintingCellMaxWidth},
                    {"PrintingCellMaxHeight", PrintingCellMaxHeight},
                    {"IsShowListHeader", IsShowListHeader},
                    {"IsHeaderMerger", IsHeaderMerger},
                    {"IsPrintAll", IsPrintAll},
                    {"MaxRecords", MaxRecords},
                    {"HeaderLeft", HeaderLeft},
                    {"HeaderRight", HeaderRight},
                    {"HeaderMiddle", HeaderMiddle},
                    {"HeaderHeightData", HeaderHeightData},
                    {"FooterLeft", FooterLeft},
                    {"FooterRight", FooterRight},
                    {"FooterMiddle", FooterMiddle},
                    {"FooterHeightData", FooterHeightData},
                    {"IsShowTitlePerPage", IsShowTitlePerPage},
                    {"TitleColCount", TitleColCount},
                    {"ListHeaderColor", ListHeaderColor},
                    {"ListSingleColor", ListSingleColor},
                    {"ListDoubleColor", ListDoubleColor},
                    {"LineColor", LineColor},
                    {"ReportTeamColor", ReportTeamColor},
                    {"ColumnHeaderRows", ColumnHeaderRows},
                    {"UseWatermark", UseWatermark},
                };
            // The object is built with the platform JSONObject, then parsed into a Newtonsoft
            // JToken from its JSON text.
            return JToken.Parse(obj.ToJSONString());
        }
    }
}
