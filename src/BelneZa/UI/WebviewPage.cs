/*
 * Shows a URL in a WebView under a navigation bar, where both the hardware back button and a Back
 * toolbar item step back through the web history.
 */
using System;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa.UI
{
	public class WebviewPage : ContentPage
	{
		readonly string m_url;
		WebView m_webView;

		public WebviewPage(string title, string url)
		{
			Title = title;
			m_url = url;

			try
			{
				BuildUI();
			}
			catch (Exception)
			{
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		protected override bool OnBackButtonPressed()
		{
			OnBrowserBack();
			// Returning true consumes the back press, so the page is not popped from navigation
			// even when there is no web history to go back to.
			return true;
		}

		void BuildUI()
		{
			NavigationPage.SetHasNavigationBar(this, true);

			var layout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Green
			};

			m_webView = new WebView
			{
				WidthRequest = 1000,
				HeightRequest = 1000
			};

			m_webView.Navigating += WebViewOnNavigating;
			m_webView.Source = m_url;

			layout.Children.Add(m_webView);

			Content = layout;

			var item = new ToolbarItem(EldeLio.Utils.Xlt.M("WORD_BACK", "Back"), null, OnBrowserBack, ToolbarItemOrder.Default, 0) { Order = ToolbarItemOrder.Primary };
			ToolbarItems.Add(item);
		}

		void OnBrowserBack()
		{
			// With no web history the back action does nothing.
			if (m_webView.CanGoBack)
			{
				m_webView.GoBack();
			}
		}

		void WebViewOnNavigating(object sender, WebNavigatingEventArgs args)
		{
		}
	}
}
