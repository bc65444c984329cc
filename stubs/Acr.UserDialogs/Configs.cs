// Stand-in for Acr.UserDialogs' ToastConfig, PromptConfig, InputType and PromptResult.
using System;

namespace Acr.UserDialogs
{
	public class ToastConfig
	{
		public ToastConfig(string message)
		{
			Message = message;
		}

		public string Message { get; set; }
		public TimeSpan? Duration { get; set; }
	}

	/// <summary>
	/// This stub keeps two values; Acr.UserDialogs also has Number, Password and others.
	/// </summary>
	public enum InputType
	{
		Default,
		Phone
	}

	public class PromptConfig
	{
		public string Title { get; set; }
		public string Text { get; set; }
		public string Message { get; set; }
		public InputType InputType { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }
	}

	public class PromptResult
	{
		public PromptResult(bool ok, string text)
		{
			Ok = ok;
			Text = text;
		}

		public bool Ok { get; }
		public string Text { get; }
	}
}
