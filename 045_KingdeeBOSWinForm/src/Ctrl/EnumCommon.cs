/*
 * Defines two enums of explicit codes: element types identified by fixed, non-sequential numbers,
 * and bill and list environments given as bit values with precomputed union masks.
 */
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// Values are fixed codes with gaps, so a new member needs a number not already taken.
    /// </summary>
    public enum Enu_ElementType
    {

        GroupSingleBill = 1,

        DuobleBill = 3,

        OldBase = 4,

        OnlyList = 5,

        OnlyBaseList = 6,

        SmartQuery = 7,

        Bill = 100,

        Filter = 200,

        CustomFilterPanel = 201,

        FilterPanel = 202,

        SortPanel = 203,

        GroupPanel = 204,

        CombinUI = 210,

        CombinUITopPanel = 211,

        CombinUIPlugIn = 212,

        Dialog = 220,

        TabPage = 1004,

        TabControl = 1005,

        EntryEntity = 35,

        SubEntryEntity = 60502,

        TreeEntryEntity = 48,

        TaxDetailSubEntryEntity = 60528,

        GanttChartEntity = 60530,
        SNSubEntryEntity = 60531,
        Panel = 1012
    }




    public enum Enu_BOSEnvironment
    {

        Enu_BOSEnvironment_Bill_View = 1,

        Enu_BOSEnvironment_Bill_New = 2,

        Enu_BOSEnvironment_Bill_Modify = 4,

        Enu_BOSEnvironment_Bill_Other = 32,

        /// <summary>
        /// 39 = 1 + 2 + 4 + 32, the union of the four bill flags above.
        /// </summary>
        Enu_BOSEnvironment_Bill_All = 39,

        Enu_BOSEnvironment_List_View = 64,

        Enu_BOSEnvironment_List_SelectBill = 128,

        Enu_BOSEnvironment_List_ConnectView = 256,

        Enu_BOSEnvironment_List_CustConnectView = 512,

        Enu_BOSEnvironment_List_All = 64 + 128 + 256 + 512,


        /// <summary>
        /// 4096 lies outside both the bill and the list masks.
        /// </summary>
        Enu_BOSEnvironment_Base_List = 4096
    }
}
