/*
 * Holds two counters, for goods in the basket and goods marked favorite.
 */
namespace Kingdee.BOS.BusinessEntity.CustPortal
{
    public class CustPortalInfo
    {
		public int BasketGoodsCount { get; set; }

		public int FavoriteGoodsCount { get; set; }
	}
}
