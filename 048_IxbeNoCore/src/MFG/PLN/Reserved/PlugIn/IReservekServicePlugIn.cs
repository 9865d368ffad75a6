using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn
{
    /// <summary>
    /// Reserve link service plug-in: the events ReserveLinkPlugInProxy fires.
    /// </summary>
    public interface IReservekServicePlugIn
    {
        void BeforeDeleteLinks(ReserveLinkDeleteEvenArgs e);

        void BeforeSaveLinks(ReserveLinkSaveEvenArgs e);

        void BeforeOutStockDataClassify(ReserveLinkBeforeOutStockArgs e);
    }
}
