using Xamarin.Forms;

namespace BelneZa
{
	/// <summary>
	/// Colours the XAML pages name through x:Static, taken from the shared UI attributes
	/// </summary>
	public static class FormColors
	{
		public static Color ListProTitleColor => UIAttr.GetUiColor(UIAttr.EUiElement.TileForeground);
		public static Color ListProTitle2Color => UIAttr.GetUiColor(UIAttr.EUiElement.TileBackground);
	}
}
