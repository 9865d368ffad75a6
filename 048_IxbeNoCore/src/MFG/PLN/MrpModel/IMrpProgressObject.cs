using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.MrpModel
{
    /// <summary>
    /// An item of a long MRP/manufacturing run whose progress is watched through its property
    /// changes (022 AbstractMfgProgressService binds to PropertyChanged).
    /// </summary>
    public interface IMrpProgressObject : INotifyPropertyChanged
    {
    }
}
