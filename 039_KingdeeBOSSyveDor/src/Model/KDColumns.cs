/*
 * Declares an empty columns class with a do-nothing constructor.
 */
namespace Kingdee.BOS.SyveDor.Model
{
    public class KDColumns
    {
        public KDColumns()
        {

        }
    }
}
