/*
 * Holds one row of a checkable list: a key, label, optional detail text, a checked flag and an
 * arbitrary Data payload, and tells a view which of two image file names to show. Changing
 * IsChecked raises PropertyChanged for ImageSource, so a bound image re-reads that getter, which
 * picks the checked or unchecked name from the flag.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EldeLio.AppUtils;

namespace BelneZa
{
        public class CheckListItem : INotifyPropertyChanged
        {
            private bool m_isChecked;

            public event PropertyChangedEventHandler PropertyChanged;

            public long Key { get; set; }

            public string Label { get; set; }

            public string DetailText { get; set; }

            // m_isChecked istance property
            public bool IsChecked
            {
                get { return m_isChecked; }
                set
                {
                    m_isChecked = value;
                    // Only ImageSource is announced, since its result is the value that depends on
                    // the flag; no event is raised for IsChecked itself, and the event fires even
                    // when the assigned value is unchanged.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImageSource"));
                }
            }

            // Data istance property
            public object Data { get; set; }

            public string CheckedImageSource { get; set; }
            public string UncheckedImageSource { get; set; }


            public bool HasDetailText
            {
                get
                {
                    // False for null, empty or whitespace-only text, so "  " gives false.
                    return (!string.IsNullOrWhiteSpace(DetailText));
                }
            }

            /// <summary>
            /// Recomputed on each get, so a change to either image name shows up only when a
            /// listener next re-reads this property; those setters raise no event.
            /// </summary>
            public string ImageSource
            {
                get
                {
                    if (m_isChecked) return (CheckedImageSource);
                    else return (UncheckedImageSource);
                }
            }


            public CheckListItem()
            {
                Key = 0;
                Label = string.Empty;
                DetailText = null;
                IsChecked = false;
                CheckedImageSource = "item_checked_128.png";
                UncheckedImageSource = "item_unchecked_128.png";
                Data = null;
                IsChecked = false;
            }

            public CheckListItem(long key, string label, bool isChecked, string detail = null,
                string checkedImage = "item_checked_128.png", string uncheckedImage = "item_unchecked_128.png")
            {
                Key = key;
                Label = label;
                // No handler can be attached yet during construction, so this assignment only
                // stores the flag.
                IsChecked = isChecked;
                DetailText = detail;
                CheckedImageSource = checkedImage;
                UncheckedImageSource = uncheckedImage;
                Data = null;
            }

            public override string ToString()
            {
                return (Label);
            }
        }
}
