/*
 * Describes one entry of a selection list, with a numeric key, a label, and optional detail text,
 * value, attached object and image. Also defines the event arguments that report the chosen entry
 * and its index.
 */
namespace EldeLio.AppUtils
{
    public class SelListItem
    {
        public long Key { get; set; }

        public string Label { get; set; }

        public string DetailText { get; set; }

        public string Value { get; set; }

        public object Data { get; set; }

        public string ImageSource { get; set; }

        /// <summary>
        /// A null, empty or whitespace-only ImageSource hides the image.
        /// </summary>
        public bool IsImageVisible => !string.IsNullOrWhiteSpace(ImageSource);

        /// <summary>
        /// Label starts empty rather than null; the other text fields start null.
        /// </summary>
        public SelListItem()
        {
            Key = 0;
            Label = string.Empty;
            DetailText = null;
            Value = null;
            Data = null;
            ImageSource = null;
        }

        public SelListItem(long key, string label)
        {
            Key = key;
            Label = label;
            DetailText = null;
            Value = null;
            Data = null;
            ImageSource = null;
        }

        public SelListItem(long key, string label, string detail)
        {
            Key = key;
            Label = label;
            DetailText = detail;
            Value = null;
            Data = null;
            ImageSource = null;
        }

        /// <summary>
        /// Returning Label lets controls that show items through ToString display the label.
        /// </summary>
        public override string ToString()
        {
            return Label;
        }
    }

    public class SelListResultEventArgs : System.EventArgs
    {
        public int SelectedIndex;
        public SelListItem SelectedItem;

        public SelListResultEventArgs(int index, SelListItem item)
        {
            SelectedIndex = index;
            SelectedItem = item;
        }
    }
}
