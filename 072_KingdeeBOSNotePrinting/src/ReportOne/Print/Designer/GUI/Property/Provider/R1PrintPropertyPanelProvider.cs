/*
 * Registers each property panel type of the print designer under a string key in a
 * LazyObjectCache, which the inherited provider logic reaches through getCache. The public keys
 * are the names callers use to ask for a panel. The constructor fills the cache once through Init,
 * so each provider instance has its own complete table before any lookup.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Loop;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider
{
    /// <summary>
    /// Property panel provider whose job is to build the key-to-panel-type table and hand it to the
    /// base class.
    /// </summary>
    public class R1PrintPropertyPanelProvider : AbstractPropertyPanelProvider
    {
        /// <summary>
        /// Each key registered in Init has a distinct string value, so no panel type shadows
        /// another under the same key.
        /// </summary>
        public static readonly string ReportObjectCommon = "objectCommon";

        public static readonly string ElementCommon = "elementCommon";

        public static readonly string Style = "style";

        public static readonly string Border = "border";

        // data
        public static readonly string TextData = "textData";
        public static readonly string TextFormat = "textFormat";
        public static readonly string CurrencyData = "currencyData";
        public static readonly string CurrencyFormat = "currencyFormat";

        // elements
        public static readonly string Picture = "picture";
        public static readonly string Barcode = "barcode";

        // other
        public static readonly string BarcodeSetting = "barcodeSetting";
        /// <summary>
        /// The layout grid and the data grid each have separate keys for the grid itself and for
        /// its columns, rows and cells, and each key maps to its own panel type.
        /// </summary>
        public static readonly string NullOutputSetting = "nullOutputSetting";
        public static readonly string LayoutGrid = "layoutGrid";
        public static readonly string LGridColumn = "layoutGridColumn";
        public static readonly string LGridRow = "layoutGridRow";
        public static readonly string LGridCell = "layoutGridCell";

        public static readonly string DataGrid = "dataGrid";
        public static readonly string DGridColumn = "dataGridColumn";
        public static readonly string DGridRow = "dataGridRow";
        public static readonly string DGridCell = "dataGridCell";


        public static readonly string LoopArea = "loopArea";
        public static readonly string LoopContainer = "loopContainer";

        //for  customdatagrid
        public static readonly string CustomDataGrid = "customDataGrid";

        /// <summary>
        /// Construction runs Init, so once the object exists getCache never returns an unfilled
        /// cache.
        /// </summary>
        public R1PrintPropertyPanelProvider()
        {
            Init();
        }

        /// <summary>
        /// Null until Init runs in the constructor; each provider instance gets a fresh cache.
        /// </summary>
        private LazyObjectCache _cache = null;

        /// <summary>
        /// Pairs each key constant with its panel class. ESignatureSetting is declared below this
        /// method, but it is a static field, so it is initialized before any instance constructor
        /// runs and is already set when used here.
        /// </summary>
        private void Init()
        {

            _cache = new LazyObjectCache();
            _cache.addClass(ReportObjectCommon, typeof(PanelObjectCommon));
            _cache.addClass(ElementCommon, typeof(PanelElementCommon));
            _cache.addClass(Style, typeof(PanelStyle));
            _cache.addClass(Border, typeof(PanelBorder));

            _cache.addClass(TextData, typeof(PanelTextData));
            _cache.addClass(TextFormat, typeof(PanelTextFormat));
            _cache.addClass(CurrencyFormat, typeof(PanelCurrencyFormat));

            _cache.addClass(Picture, typeof(PanelPicture));
            _cache.addClass(Barcode, typeof(PanelBarcode));

            _cache.addClass(BarcodeSetting, typeof(PanelBarcodeSetting));
            _cache.addClass(NullOutputSetting, typeof(PanelNullOutputSetting));
            _cache.addClass(LayoutGrid, typeof(PanelLayoutGrid));
            _cache.addClass(LGridColumn, typeof(PanelLGridCol));
            _cache.addClass(LGridRow, typeof(PanelLGridRow));
            _cache.addClass(LGridCell, typeof(PanelLGridCell));
            _cache.addClass(DataGrid, typeof(PanelDataGrid));
            _cache.addClass(DGridColumn, typeof(PanelDGridCol));
            _cache.addClass(DGridRow, typeof(PanelDGridRow));
            _cache.addClass(DGridCell, typeof(PanelDGridCell));

            _cache.addClass(LoopArea, typeof(PanelLoopArea));
            _cache.addClass(LoopContainer, typeof(PanelLoopContainer));

            // Registered under the key for the custom data grid, separate from the plain data grid
            // keys above.
            _cache.addClass(CustomDataGrid, typeof(PanelCustomDataGrid));

            //add  for  電子簽章
            _cache.addClass(ESignatureSetting, typeof(PanelESignatureSetting));
        }
        
        //add  for  電子簽章
        public static readonly string ESignatureSetting = "ESignatureSetting";

        /// <summary>
        /// Override through which the base provider reads the table built by Init.
        /// </summary>
        protected override LazyObjectCache getCache()
        {
            return _cache;
        }
    }
}
