/*
 * Holds four extra style settings as plain read/write properties over private fields, with no
 * validation and no logic linking them.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard
{
    public class StyleOtherProperty
    {
		private bool useStretchInPdfExport;

		private int wrapWordVersion;

		private decimal bottomMargin;

		private int shrinkVersion;

		public bool UseStretchInPdfExport
		{
			get
			{
				return this.useStretchInPdfExport;
			}
			set
			{
				this.useStretchInPdfExport = value;
			}
		}

		public int WrapWordVersion
		{
			get
			{
				return this.wrapWordVersion;
			}
			set
			{
				this.wrapWordVersion = value;
			}
		}

		public decimal BottomMargin
		{
			get
			{
				return this.bottomMargin;
			}
			set
			{
				this.bottomMargin = value;
			}
		}

		public int ShrinkVersion
		{
			get
			{
				return this.shrinkVersion;
			}
			set
			{
				this.shrinkVersion = value;
			}
		}

		/// <summary>
		/// The empty constructor leaves each setting at its type default (false, 0 or 0m), so
		/// callers must assign any other value themselves.
		/// </summary>
		public StyleOtherProperty()
		{
		}
	}
}
