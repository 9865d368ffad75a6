/*
 * Declares BillOcrTemplate as an empty class with no members.
 */
namespace Kingdee.BOS.BusinessEntity.BillOcr
{
    public class BillOcrTemplate
    {
    }
}
