namespace Kingdee.BOS.Mobile.Metadata
{
    /// <summary>
    /// Element type ids of the mobile controls (ElementType of their appearances/fields).
    /// </summary>
    public enum MobileMetaType
    {
        Attach = 1500,
        AudioPlay = 1501,
        Carousel = 1502,
        EChart = 1503,
        HistogramChart = 1504,
        MGridList = 1505,
        Map = 1506,
        NavigationBar = 1507,
        NavigationBarItem = 1508,
        PieChart = 1509,
        PointLineChart = 1510,
        RadarChart = 1511,
        TabMenu = 1512,
        WheelDate = 1513,
        WheelSelecteor = 1514
    }
}
