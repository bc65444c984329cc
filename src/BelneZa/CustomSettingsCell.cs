/*
 * Defines a settings row with a bold heading and a smaller detail line stacked on the left and a
 * value text on the right. The row is bound to the item's Label, DetailText and Value properties.
 * The layout is built once in the constructor, and the bindings fill it for each item.
 */
using Xamarin.Forms;

namespace BelneZa
{
    public class CustomSettingsCell : ViewCell
    {
        /// <summary>
        /// A public row height of 72 for hosts of this cell; the cell itself sets no height.
        /// </summary>
        public const int DefaultRowHeight = 72;

        /// <summary>
        /// Ctor
        /// </summary>
        public CustomSettingsCell()
        {
            // row1 - labels | value
            var row1 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8, 2, 8, 2)
            };

            // Zero spacing keeps the heading and detail lines tight against each other.
            var labelPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var label = new Label
            {
                FontSize = Uis.BigFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading)
            };
            label.SetBinding(Label.TextProperty, "Label");

            // The detail and value fonts are 0.9 and 0.8 of the normal size, e.g. 12.6 and 11.2
            // when NormalFontSize is 14.
            var detailLabel = new Label
            {
                FontSize = Uis.NormalFontSize * 0.9,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            detailLabel.SetBinding(Label.TextProperty, "DetailText");

            labelPanel.Children.Add(label);
            labelPanel.Children.Add(detailLabel);

            // The value sits at the right end with a minimum width of 60, while the label panel
            // takes the remaining space.
            var valueLabel = new Label()
            {
                FontSize = Uis.NormalFontSize * 0.8,
                MinimumWidthRequest = 60,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            valueLabel.SetBinding(Label.TextProperty, "Value");

            row1.Children.Add(labelPanel);
            row1.Children.Add(valueLabel);

            View = row1;
        }
    }
}
