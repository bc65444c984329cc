using Xamarin.Forms;

namespace BelneZa
{
	/// <summary>
	/// Utility class with UI attributes shared across the app
	/// </summary>
	public static class UIAttr
	{
		public enum EUiElement
		{
			Text,
			Heading,
			Remark,
			TileBackground,
			TileForeground
		}

		/// <summary>
		/// Return a color for given element type
		/// </summary>
		/// <param name="element">Element type</param>
		/// <returns>Color</returns>
		public static Color GetUiColor(EUiElement element)
		{
			// Black is also the result for any value not listed in the switch.
			var color = Color.Black;
			switch (element)
			{
				case EUiElement.Text:
					color = Color.Black;
					break;
				case EUiElement.Heading:
					color = Color.FromHex("6899B1");
					break;
				case EUiElement.Remark:
					color = Color.Gray;
					break;
                case EUiElement.TileBackground:
					color = Color.FromRgb(00, 0x99, 0xcc);
					break;
                case EUiElement.TileForeground:
					color = Color.White;
					break;
			}

			return color;
		}


	}
}
