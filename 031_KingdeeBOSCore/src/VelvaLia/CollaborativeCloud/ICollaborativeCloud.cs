/*
 * Contract exposing a single readable and writable brand information string.
 */
namespace Kingdee.BOS.Core.VelvaLia.CollaborativeCloud
{
    public interface ICollaborativeCloud
    {
        string BrandInfo { get; set; }
    }
}
