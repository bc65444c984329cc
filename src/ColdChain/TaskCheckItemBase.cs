/*
 * Holds shared check-item state and raises change notifications by property name so bound views
 * re-read values; the four auto-properties never raise notifications when set.
 */
using System.ComponentModel;

namespace ColdChain
{
    public class TaskCheckItemBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsRequired { get; set; }

        public short Sequence { get; set; }

        public bool IsCheckDone { get; set; }

        public bool IsSent { get; set; }

        /// <summary>
        /// Raises three names in a fixed order; none of them is a property declared in this class.
        /// </summary>
        public void DispPropertiesChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DispResult"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DispDescription"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DispDescription2"));
        }

        public void ImagePropertiesChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultImageSource"));
        }

        /// <summary>
        /// Raises the same three display names as DispPropertiesChanged.
        /// </summary>
        public void TempMeasureUnitsChanged()
        {
            DispPropertiesChanged();
        }
    }
}
