/*
 * Choices for online actions and UI patterns, each with None at zero and later members counting
 * up.
 */
namespace Kingdee.BOS.BusinessEntity.K3BD
{
    public enum OnlineActions
    {
        None = 0,
        OnlineService = 1,
        OnlineExperience = 2,
        KingdeeClub = 3
    }

    public enum UIPatterns
    {
        None = 0,
        Classic = 1,
        Simply = 2,
        UserDefined = 3,
        Card = 4
    }
}
