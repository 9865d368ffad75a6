/*
 * Codes for push platform data: content category, category code, location code, series code,
 * shield type and unit, and source. Most have a zero member such as None or Undefine, so an unset
 * field reads as that member. ShieldType differs, with Single at zero.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public enum Category
    {
        Undefine = 0,
        ActivityCard = 1,
        Course = 2,
        Knowledge = 3,
        MessageWindow = 4,
        LoginBackground = 5
    }

    public enum CategoryCode
    {
        None = 0,
        C02 = 1,
        C04 = 2
    }

    public enum LocationCode
    {
        None = 0,
        ZSW001 = 1,
        ZSW002 = 2,
        ZSW003 = 3,
        ZSW004 = 4,
        ZSW005 = 5,
        ZSW006 = 6
    }

    public enum SeriesCode
    {
        None = 0,
        S036 = 1,
        S037 = 2
    }

    public enum ShieldType
    {
        Single = 0,
        Small = 1,
        Disrelated = 2,
        AllAD = 3
    }

    public enum ShieldUnit
    {
        None = 0,
        Year = 1,
        Month = 2
    }

    public enum Source
    {
        Undefine = 0,
        QD001 = 1,
        QD002 = 2,
        QD003 = 3,
        QD004 = 4,
        QD005 = 5,
        QD006 = 6,
        QD007 = 7,
        QD008 = 8,
        /// <summary>
        /// Each value equals the member's numeric suffix. No member has 9, so casting 9 gives an
        /// unnamed Source value.
        /// </summary>
        QD010 = 10,
        QD011 = 11,
        QD012 = 12,
        QD013 = 13,
        QD014 = 14,
        QD015 = 15,
        QD016 = 16,
        QD017 = 17,
        QD018 = 18
    }
}
