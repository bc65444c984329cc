using System;
using EldeLio.Utils;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace BelneZa
{
	public static class UIUtils
	{
		public enum EInputKbdType
		{
			Default, Phone
		}

		/// <summary>
		/// Put a modal wait spinner up or take it down
		/// </summary>
		/// <param name="lockOn">True to lock the ui</param>
		/// <param name="message">Message text</param>
		public static void LockUI(bool lockOn, string message = "")
		{
		    try
		    {
		        // Any spinner already shown is hidden first, so a repeated call replaces it rather
		        // than stacking.
		        UserDialogs.Instance.HideLoading();
		        if (lockOn)
		        {
		            UserDialogs.Instance.ShowLoading(message);
		        }
		    }
		    catch (Exception)
		    {
		        // ignored
		    }
		}

		/// <summary>
		/// Show a temporary success message
		/// </summary>
		/// <param name="message">Message text</param>
		/// <param name="timeoutMillis">Timeout for message</param>
		public static void ShowSuccess(string message, int timeoutMillis = 1000)
		{
		    try
		    {
		        // The "SUCCESS" and "ERROR" descriptions are passed to Toast, which does not use
		        // them.
		        Toast(message, timeoutMillis, "SUCCESS");
		    }
		    catch (Exception)
		    {
		        // ignored
		    }
		}

		/// <summary>
		/// Display an error message
		/// </summary>
		/// <param name="message">Message text</param>
		/// <param name="timeoutMillis">Timeout before hiding</param>
		public static void ShowError(string message, int timeoutMillis = 2000)
		{
		    try
		    {
		        Toast(message, timeoutMillis, "ERROR");
		    }
		    catch (Exception)
		    {
		        // ignored
		    }
		}

        public static void Toast(string title, int timeoutMillis = 1000, string description = null)
        {
            try
            {
                // Only the title is displayed, for the given number of milliseconds.
                var config = new ToastConfig(title)
                {
                    Duration = TimeSpan.FromMilliseconds(timeoutMillis)
                };
                UserDialogs.Instance.Toast(config);
            }
            catch (Exception)
            {
                // ignored
            }
        }

		/// <summary>
		/// A method for simple text input.
		/// </summary>
		/// <param name="prompt">Prompt to display</param>
		/// <param name="title">Title for modal dialog</param>
		/// <param name="defaultValue">Default value to show</param>
		/// <param name="kbdType">Optional keyboard type</param>
		/// <returns></returns>
		public static async Task<string> InputText(string prompt, string title, string defaultValue, EInputKbdType kbdType = EInputKbdType.Default)
		{
			var retVal = await UserDialogs.Instance.PromptAsync(new PromptConfig
			{
				Title = title,
				Text = defaultValue,
				Message = prompt,
				InputType = kbdType == EInputKbdType.Phone ? InputType.Phone : InputType.Default,
				OkText = Xlt.M("WORD_OK", "Ok"),
				CancelText = Xlt.M("WORD_CANCEL", "Cancel")
			});

			// Cancel returns null, so callers can tell it from an empty entry.
			return retVal.Ok ? retVal.Text : null;
		}

		public enum EButtonColor
		{
			Grey
		}

		public enum EButtonTextColor
		{
			White
		}

	    public static void Buttonize(this Xamarin.Forms.Button button, int leadSpaces = 2, int trailSpaces = 2)
        {
        }

		public static void Buttonize(Xamarin.Forms.Button button, EButtonColor color, EButtonTextColor textColor)
		{
			button.BackgroundColor = color == EButtonColor.Grey ? Xamarin.Forms.Color.Gray : Xamarin.Forms.Color.Default;
			button.TextColor = textColor == EButtonTextColor.White ? Xamarin.Forms.Color.White : Xamarin.Forms.Color.Default;
		}
    }
}
