/*
 * Enumerations for information items: their category, their publishing status, the platform they
 * come from and whether the PC or mobile path was selected. Each gives zero to its first member.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    /// <summary>
    /// 资讯类别
    /// </summary>
    public enum InformationCategory
    {
        Undefine = 0,
        ClubSelection = 1,
        ClubGroup = 2,
        EnterpriseNews = 3,
        LatestNew = 4,
        TopRollMsg = 5,
        MessageWindow = 6,
        HCMessageWindow = 7,
        Course = 8,
        LoginBackground = 9
    }

    /// <summary>
    /// 资讯状态
    /// </summary>
    public enum InformationStatus
    {
        New = 0,
        Putaway = 1,
        Remove = 2,
        Preset = 3
    }

    /// <summary>
    /// 资讯平台
    /// </summary>
    public enum Platform
    {
        Undefine = 0,
        InformationPlatform = 1,
        PushPlatform = 2,
        /// <summary>
        /// Refused is 100, far from the other members, so code must not assume Platform values are
        /// consecutive.
        /// </summary>
        Refused = 100
    }

    /// <summary>
    /// 选择路径
    /// </summary>
    public enum SelectedPath
    {
        UNDEFINED = 0,
        PC = 1,
        MOBILE = 2
    }
}
