/*
 * Holds the paging state of one custom list run so its output can resume on a later page. The
 * state is a remembered data cursor position, where -1 means start at the first record or that all
 * data was output, and a data helper kept between passes. It also holds flags for dead, relive
 * request and second-birth request, and the datasource name given at construction, which
 * SecondSpringDatasource returns. ResetState rewinds only the cursor and leaves the kept helper
 * and the flags as they are.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context
{
	public class CustomListContext : ExecuteContext, IPaginationContext, IDatasourceContext
	{
		public CustomListContext(string ds)
		{
            this._ds = ds;
		}

		public void setDataCursorMemo(int dataCursorMemo)
		{
            this._dataCursorMemo = dataCursorMemo;
		}

		public int getDataCursorMemo()
		{
			return this._dataCursorMemo;
		}

		public void setKeepDataHelper(IDataHelper dataHelper)
		{
            this._keepDataHelper = dataHelper;
		}

		public IDataHelper getKeepDataHelper()
		{
			return this._keepDataHelper;
		}

		public void ResetState()
		{
            this._dataCursorMemo = -1;
		}

		public void Dead()
		{
            this._isDead = true;
		}

		public bool IsDead
		{
			get
			{
				return this._isDead;
			}
		}

		public void Relive()
		{
            this._isDead = false;
		}

		public bool IsRequestRelive
		{
			get
			{
				return this._requestRelive;
			}
		}

		public void requestRelive()
		{
            this._requestRelive = true;
		}

		public bool IsRequestSecondBirth()
		{
			return this._requestSecondBirth;
		}

		public string SecondSpringDatasource()
		{
			return this._ds;
		}

		public void requestSecondBirth()
		{
            this._requestSecondBirth = true;
		}

		private IDataHelper _keepDataHelper = null;

		private int _dataCursorMemo = -1;

		private bool _isDead = false;

		private bool _requestRelive = false;

		private bool _requestSecondBirth = false;

		private string _ds;
	}
}
