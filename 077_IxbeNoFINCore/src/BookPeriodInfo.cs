/*
 * Groups a book ID with its current year and period, all long.
 */
namespace IxbeNo.FIN.Core
{
    public class BookPeriodInfo
    {
        public long BookID { get; set; }
        public long CurrentYear { get; set; }
        public long CurrentPeriod { get; set; }        
    }
}
