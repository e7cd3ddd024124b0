/*
 * Base class for view models: a derived class calls NotifyPropertyChanged with a property name to
 * raise PropertyChanged.
 */
using System.ComponentModel;

namespace ShortPositionRestorationChecker
{
    // ViewModelのベースとなるクラス
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            // Without a subscriber, nothing is raised.
            if (null != PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
