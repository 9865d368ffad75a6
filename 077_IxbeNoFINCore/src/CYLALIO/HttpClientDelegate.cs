/*
 * Callback signature that hands one RequestResult to its handler and returns nothing.
 */
namespace IxbeNo.FIN.Core.CYLALIO
{
    public delegate void HttpClientDelegate(RequestResult requestResult);
}
