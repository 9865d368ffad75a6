/*
 * Declares an enum of four named values, numbered zero to three in declaration order.
 */
namespace Kingdee.BOS.Core.Cloud
{
    public enum MainConsoleTypes
    {
        FIN,
        PUR,
        SAL,
        CP
    }
}
