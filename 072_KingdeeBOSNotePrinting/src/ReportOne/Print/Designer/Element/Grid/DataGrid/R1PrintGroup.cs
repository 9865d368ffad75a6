/*
 * A data grid group built from an according value that adds two boolean flags, both false until
 * set. The flags are read through isDividePageWhenDifferGroup and
 * IsNewPageNumberWhenDifferentGroup; this class only stores them.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    /// <summary>
    /// R1Print实现扩展容器的功能
    /// </summary>
    public class R1PrintGroup : R1DataGridGroup
    {
        private bool _isDividePageWhenDifferGroup = false;
        private bool _isNewPageNumberWhenDifferentGroup = false;

        public R1PrintGroup(string according)
            : base(according)
        {

        }

		public bool isDividePageWhenDifferGroup()
		{
			return _isDividePageWhenDifferGroup;
		}

		public bool IsNewPageNumberWhenDifferentGroup()
		{
		    return _isNewPageNumberWhenDifferentGroup;
		}

		public void setDividePageWhenDifferGroup(bool dividePageWhenDifferGroup)
		{
			_isDividePageWhenDifferGroup = dividePageWhenDifferGroup;
		}

		/// <summary>
		/// Sets the flag returned by IsNewPageNumberWhenDifferentGroup, even though the two names
		/// differ.
		/// </summary>
		public void setPageNumberWhenDifferGroup(bool isNewPageNumber)
		{
			_isNewPageNumberWhenDifferentGroup = isNewPageNumber;
		}
	}
}
