/*
 * Adds change notification to SelListItem so callers can tell bound views to refresh after editing
 * the item: DispPropertiesChanged announces Label, DetailText and Value together, while
 * ValueChanged announces only Value.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EldeLio.AppUtils;

namespace BelneZa
{
    public class ObservableSelListItem : SelListItem, INotifyPropertyChanged
    {
        public ObservableSelListItem(long key, string label, string detail)
            : base(key, label, detail)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers must invoke these methods themselves after changing the item, since nothing here
        /// raises the event on its own.
        /// </summary>
        public void DispPropertiesChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Label"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DetailText"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }

        public void ValueChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }
    }
}
