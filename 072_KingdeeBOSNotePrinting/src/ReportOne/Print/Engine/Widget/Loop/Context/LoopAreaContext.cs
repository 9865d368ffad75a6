/*
 * Holds a loop area's paging state between executions. The data cursor memo is -1 when there is
 * nothing to resume, which is the first run or when all data has been printed. Otherwise it holds
 * the position to continue from. PWLoopArea builds a new transposed data helper only when the memo
 * is -1 and otherwise reuses the one kept here. The relive and second-birth request flags have no
 * reset in this class.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Loop.Context
{
    public class LoopAreaContext : ExecuteContext, IPaginationContext, IDatasourceContext
    {
        private int _dataCursorMemo = -1;
        private IDataHelper _keepDataHelper;
        private bool _isDead;
        private bool _requestRelive;

        private bool _requestSecondBirth;
        private string _ds;

        public LoopAreaContext(string ds)
        {
            this._ds = ds;
        }

        public void setDataCursorMemo(int dataCursorMemo)
        {
            _dataCursorMemo = dataCursorMemo;
        }

        public int getDataCursorMemo()
        {
            return _dataCursorMemo;
        }

        public void setKeepDataHelper(IDataHelper dataHelper)
        {
            _keepDataHelper = dataHelper;
        }

        public IDataHelper getKeepDataHelper()
        {
            return _keepDataHelper;
        }

        /// <summary>
        /// Clears only the cursor memo. The dead and request flags keep their values.
        /// </summary>
        public void ResetState()
        {
            _dataCursorMemo = -1;
        }

        public void Dead()
        {
            _isDead = true;
        }

        public bool IsDead
        {
            get
            {
                return _isDead;
            }
        }

        public void Relive()
        {
            _isDead = false;
        }

        public bool IsRequestRelive
        {
            get
            {
                return _requestRelive;
            }
        }

        public void requestRelive()
        {
            _requestRelive = true;
        }

        public bool IsRequestSecondBirth()
        {
            return _requestSecondBirth;
        }

        /// <summary>
        /// Returns the data source passed to the constructor.
        /// </summary>
        public string SecondSpringDatasource()
        {
            return this._ds;
        }

        public void requestSecondBirth()
        {
            this._requestSecondBirth = true;
        }

    }
}
