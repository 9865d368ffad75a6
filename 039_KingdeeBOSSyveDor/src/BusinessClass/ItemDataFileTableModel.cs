namespace Kingdee.BOS.SyveDor.BusinessClass
{
    public class ItemDataFileTableModel
    {
        public ItemDataFileTableModel(int year)
        {
            // A positive year picks the table for that year, so 2023 gives T_GARTEDOR_RPTITEMDATA2023;
            // zero or a negative year picks the base table with no suffix.
            if (year > 0)
            {
                GARTEDOR_RptItemData = string.Format("T_GARTEDOR_RPTITEMDATA{0}", year);
                // The ItemINRPT names mix upper and lower case; keep them exactly as written in
                // case the database compares table names with case.
                GARTEDOR_ItemInRpt = string.Format("T_GARTEDOR_ItemINRPT{0}", year);
                CR_RptItemData = string.Format("T_CR_RPTITEMDATA{0}", year);
                CR_ItemInRpt = string.Format("T_CR_ItemINRPT{0}", year);
            }
            else
            {
                GARTEDOR_RptItemData = "T_GARTEDOR_RPTITEMDATA";
                GARTEDOR_ItemInRpt = "T_GARTEDOR_ItemINRPT";
                CR_RptItemData = "T_CR_RPTITEMDATA";
                CR_ItemInRpt = "T_CR_ItemINRPT";
            }
        }

        public string GARTEDOR_RptItemData { get; private set; }

        public string GARTEDOR_ItemInRpt { get; private set; }

        public string CR_RptItemData { get; private set; }

        public string CR_ItemInRpt { get; private set; }
    }
}
