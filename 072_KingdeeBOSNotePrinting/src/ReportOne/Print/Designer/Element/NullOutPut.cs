/*
 * Holds the data source, bound field and text used for a picture's null-output setting. The data
 * source and field are created on first request, so their getters never return null.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
	internal class NullOutPut
	{
		private IBindDataSource dataSourceBind;
		private IBindField fieldBind;
		private string m_text;
		public string Text
		{
			get { return this.m_text; }
			set { this.m_text = value; }
		}

		public IBindDataSource GetDataSource()
		{
			if (dataSourceBind == null) dataSourceBind = new R1PrintBindDataSource();
			return dataSourceBind;
		}

		public IBindField GetBindField()
		{
			if (fieldBind == null) fieldBind = new BindField();
			return fieldBind;
		}
	}
}
