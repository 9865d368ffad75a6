/*
 * Holds one parameter string for an indicator passed in from the designer; the constructor sets
 * it, and ParamsData reads or replaces it without any checks or parsing.
 */
namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    public class FormulaParamsData
    {
        /// <summary>
        /// Backing value for ParamsData. It is null if the caller passes null.
        /// </summary>
        private string strParamsData;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormulaParamsData(string strParams)
        {
            this.strParamsData = strParams;
        }

        /// <summary>
        /// 传入设计器中指标的参数数据
        /// </summary>
        public string ParamsData
        {
            get
            {
                return this.strParamsData;
            }
            set
            {
                this.strParamsData = value;
            }
        }
    }
}
