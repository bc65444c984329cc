// Stand-in for Acr.UserDialogs' platform dialogs: writes them to the console; a prompt reads its
// answer, one line, from Answers (the console by default; end of input cancels).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
	public class ConsoleUserDialogs : IUserDialogs
	{
		public TextReader Answers { get; set; } = Console.In;

		public void ShowLoading(string title = null)
		{
			Console.WriteLine("[loading] " + title);
		}

		public void HideLoading()
		{
		}

		public void Toast(ToastConfig config)
		{
			Console.WriteLine("[toast] " + config.Message);
		}

		public Task<PromptResult> PromptAsync(PromptConfig config)
		{
			Console.WriteLine("[prompt] " + config.Title + ": " + config.Message + " [" + config.Text + "] (" + config.OkText + "/" + config.CancelText + ")");
			var line = Answers?.ReadLine();
			return Task.FromResult(line == null ? new PromptResult(false, null) : new PromptResult(true, line.Length == 0 ? config.Text : line));
		}
	}
}
