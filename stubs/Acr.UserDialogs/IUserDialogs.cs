// Stand-in for Acr.UserDialogs' IUserDialogs: the dialogs BelneZa's UIUtils calls.
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
	public interface IUserDialogs
	{
		void ShowLoading(string title = null);
		void HideLoading();
		void Toast(ToastConfig config);
		Task<PromptResult> PromptAsync(PromptConfig config);
	}
}
