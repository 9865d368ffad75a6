/*
 * Argument holder implementing IFunctionArgs. It exposes an error message and an error flag that
 * only this class can set, plus two InitArgs overloads that take either a Context with an
 * EDalvaVia value or a CalculateAppContext, each together with the raw argument array.
 */
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.MeldaRo;

namespace Kingdee.BOS.SyveDor.OuterFunc.Args
{
    public class EspArgs : IFunctionArgs
    {
        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// 是否有错
        /// </summary>
        public bool HaveError { get; private set; }

        public void InitArgs(Context ctx, EDalvaVia edalvaVia, object[] args)
        {
        }

        public void InitArgs(CalculateAppContext ctx, object[] args)
        {
        }

        /// <summary>
        /// 校验函数的参数是否有误
        /// </summary>
        private void Validate()
        {
        }
    }
}
