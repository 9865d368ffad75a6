using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.MrpModel
{
    /// <summary>
    /// An item of a long MRP/manufacturing run whose progress is watched through its property
    /// changes (022 AbstractMfgProgressService binds to PropertyChanged).
    /// </summary>
    public interface IMrpProgressObject : INotifyPropertyChanged
    {
        /// <summary>The progress reached (078/079 read and set it; 022 AbstractMfgProgressService sums its items').</summary>
        decimal ProgressValue { get; set; }

        /// <summary>The text shown for the current step.</summary>
        string ProgressMessage { get; set; }

        /// <summary>The sub-items whose progress makes up this one's.</summary>
        System.Collections.ObjectModel.ObservableCollection<IMrpProgressObject> ProgressItems { get; }
    }
}
