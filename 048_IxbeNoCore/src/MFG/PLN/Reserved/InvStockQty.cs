/*
 * Holds a stock quantity as two settable decimals, BaseStockQty and SecStockQty. The parameterless
 * constructor leaves both at zero, and the two-argument one takes them in the order base, then
 * secondary.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    public class InvStockQty
    {
        private decimal _baseStockQty;
        private decimal _secStockQty;

        public InvStockQty()
		{
        }

        public InvStockQty(decimal invQty, decimal secQty)
        {
            _baseStockQty = invQty;
            _secStockQty = secQty;
        }

        public decimal BaseStockQty
        {
            get
            {
                return _baseStockQty;
            }
            set
            {
                _baseStockQty = value;
            }
        }

        public decimal SecStockQty
        {
            get
            {
                return _secStockQty;
            }
            set
            {
                _secStockQty = value;
            }
        }
    }
}
