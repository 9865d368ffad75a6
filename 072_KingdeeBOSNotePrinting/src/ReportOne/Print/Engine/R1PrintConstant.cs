/*
 * Holds the string names that identify each kind of print node, from Page and Text through grids,
 * loop areas and electronic signatures. The class is abstract and its constructor is protected, so
 * these names are reached through the class itself or a subclass.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
	/// <summary>
	/// 报表打印的常数，大量运用在节点的打印上
	/// </summary>
	public abstract class R1PrintConstant
	{
		protected R1PrintConstant() { }

		/// <summary>
		/// 定义打印中的常量
		/// </summary>
        public static string Node_Page = "Page";

        public static string Node_Text = "Text";

        public static string Node_Currency = "Currency";

        public static string Node_Picture = "Picture";

        public static string Node_Barcode = "Barcode";

        public static string Node_DataGrid = "DataGrid";

        public static string Node_LayoutGrid = "LayoutGrid";

        public static string Node_LoopArea = "LoopArea";

        public static string Node_SimpleDataGrid = "SimpleDataGrid";
        public static string Node_CustomDataGrid = "CustomDataGrid";
        public static string Node_CustomList = "CustomList";

        public static string Node_ESignature = "ESignature";
	}
}
