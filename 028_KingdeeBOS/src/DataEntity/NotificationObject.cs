/*
 * Base class that lets derived models raise INotifyPropertyChanged events by property name through
 * ChangedProperty; with no subscribers the call does nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.DataEntity
{
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        #region methods

        public void ChangedProperty(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
