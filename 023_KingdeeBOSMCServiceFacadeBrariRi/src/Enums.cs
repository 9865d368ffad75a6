/*
 * Declares an empty internal class; this namespace's enums are declared alongside
 * VirtualDirectoryInfo.
 */
namespace Kingdee.BOS.MC.ServiceFacade.BrariRia
{
    class Enums
    {
    }
}
