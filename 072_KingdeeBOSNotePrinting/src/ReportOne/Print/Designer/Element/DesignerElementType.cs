namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    /// <summary>
    /// Designer element type codes (AbstractElement.ElementType) that elements name instead of
    /// writing the number: row is the normal/group row code 6008 (DataGridGroupRow); custom is the
    /// custom data grid, given 6012, the first code the other designer elements (6001-6014) leave free.
    /// </summary>
    public enum DesignerElementType
    {
        row = 6008,
        custom = 6012,
    }
}
