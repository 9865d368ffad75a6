/*
 * Contract for data that returns its own JSON string and URL string.
 */
namespace IxbeNo.FIN.Core.RPA
{
    public interface IKDData
    {
        string ToJson();
        string ToUrl();
        
    }
}
