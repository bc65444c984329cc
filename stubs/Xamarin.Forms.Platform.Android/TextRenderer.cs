// Stand-in for the Forms Android renderers: shows the app as plain text. After every change it
// prints the current page (title, toolbar items, then labels, images, entries, buttons, switches,
// list rows and tappable views, the interactive ones numbered; an image from a stream is written
// to a .png file in the temp folder and its path shown) and the open alert, action sheet or
// prompt; toasts and loading are printed as they come. Commands: tap N, type N text, menu,
// menu N, back, up (the navigation bar's back arrow), an answer to the open dialog, quit. Run() reads them from a TextReader;
// tests call Execute() and WaitFor() on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class TextRenderer
	{
		/// <summary>Where renderers made by LoadApplication print (the console by default).</summary>
		public static TextWriter DefaultOutput { get; set; } = Console.Out;

		/// <summary>The renderer showing the app now; a new one detaches it.</summary>
		static TextRenderer s_current;

		static readonly TimeSpan SettleTime = TimeSpan.FromMilliseconds(500);
		// A screen that keeps changing (live readings, scans) takes the next command after this.
		static readonly TimeSpan LiveScreenTime = TimeSpan.FromSeconds(2);

		readonly Application m_app;
		readonly MainLooper m_looper;
		readonly TextWriter m_out;
		readonly object m_lock = new object();
		readonly List<Dialog> m_dialogs = new List<Dialog>();
		readonly List<object> m_targets = new List<object>();
		readonly List<string> m_targetTexts = new List<string>();
		readonly List<ToolbarItem> m_toolbar = new List<ToolbarItem>();
		readonly List<string> m_toasts = new List<string>();
		readonly System.Runtime.CompilerServices.ConditionalWeakTable<ImageSource, string> m_imageFiles = new System.Runtime.CompilerServices.ConditionalWeakTable<ImageSource, string>();
		int m_imageCount;
		Page m_shownPage;
		string m_lastPrinted;
		DateTime m_lastChange = DateTime.UtcNow;
		DateTime m_lastCommand = DateTime.UtcNow;
		bool m_quit;

		public TextRenderer(Application app, MainLooper looper, TextWriter output)
		{
			m_app = app;
			m_looper = looper;
			m_out = output;

			s_current?.Detach();
			s_current = this;

			MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => AddDialog(new AlertDialog(args)));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (page, args) => AddDialog(new SheetDialog(args)));
			UserDialogs.Instance = new RendererUserDialogs(this);
			m_looper.UnhandledException += OnUnhandledException;
		}

		/// <summary>Toasts shown so far, oldest first.</summary>
		public IReadOnlyList<string> Toasts
		{
			get { lock (m_lock) { return m_toasts.ToList(); } }
		}

		/// <summary>The loading message shown now, or null.</summary>
		public string Loading { get; private set; }

		public bool HasDialog
		{
			get { lock (m_lock) { return m_dialogs.Count > 0; } }
		}

		/// <summary>Whether Run echoes each command it reads (for piped input).</summary>
		public bool EchoCommands { get; set; }

		/// <summary>The page in front: the top modal page, else the main page, down through
		/// navigation pages to their current page.</summary>
		public Page CurrentPage
		{
			get
			{
				Page page = m_app.MainPage;
				var modals = page?.Navigation.ModalStack;
				if (modals != null && modals.Count > 0)
				{
					page = modals[modals.Count - 1];
				}
				while (page is IPageContainer<Page> container && container.CurrentPage != null)
				{
					page = container.CurrentPage;
				}
				return page;
			}
		}

		void Detach()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, "Xamarin.SendAlert");
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet");
			m_looper.UnhandledException -= OnUnhandledException;
		}

		void OnUnhandledException(Exception e)
		{
			Print("[error] " + e);
		}

		void Print(string text)
		{
			lock (m_out)
			{
				m_out.WriteLine(text);
				m_out.Flush();
			}
		}

		#region Interactive loop and test driving

		/// <summary>
		/// The interactive loop, on the main thread: runs the main queue, prints the page after
		/// each change, and takes the next command from input once the app has settled (nothing
		/// queued, no loading, no change for half a second, or two seconds since the last command
		/// on a screen that keeps changing). Ends on quit, or when input ends and the app has settled.
		/// </summary>
		public void Run(TextReader input)
		{
			var lines = new BlockingCollection<string>();
			var reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
				{
					lines.Add(line);
				}
				lines.CompleteAdding();
			}) { IsBackground = true, Name = "stdin" };
			reader.Start();

			Print("Commands: tap N, type N text, menu, menu N, back, up, quit; an open dialog takes its answer.");
			while (!m_quit)
			{
				m_looper.RunOnce(TimeSpan.FromMilliseconds(50));
				Refresh();
				if (!IsSettled())
				{
					continue;
				}
				string command;
				if (lines.TryTake(out command))
				{
					if (EchoCommands)
					{
						Print("> " + command);
					}
					try
					{
						var error = Execute(command);
						if (error != null)
						{
							Print(error);
						}
					}
					catch (Exception e)
					{
						OnUnhandledException(e);
					}
					m_lastChange = m_lastCommand = DateTime.UtcNow;
				}
				else if (lines.IsCompleted)
				{
					break;
				}
			}
		}

		bool IsSettled()
		{
			var now = DateTime.UtcNow;
			return Loading == null && (now - m_lastChange >= SettleTime || now - m_lastCommand >= LiveScreenTime);
		}

		/// <summary>
		/// Runs the main queue, printing changes, until the condition holds or the timeout
		/// passes; returns the condition. Main thread only.
		/// </summary>
		public bool WaitFor(Func<bool> condition, TimeSpan timeout)
		{
			var watch = Stopwatch.StartNew();
			while (true)
			{
				m_looper.RunPending();
				Refresh();
				if (condition())
				{
					return true;
				}
				if (watch.Elapsed >= timeout)
				{
					return false;
				}
				m_looper.RunOnce(TimeSpan.FromMilliseconds(20));
			}
		}

		/// <summary>
		/// Runs the main queue until the app has settled (see Run). Main thread only.
		/// </summary>
		public bool Settle(TimeSpan timeout)
		{
			return WaitFor(IsSettled, timeout);
		}

		/// <summary>
		/// Shows the page in front (appearing, platform enabled), and prints the screen if it
		/// changed since last printed. Main thread only.
		/// </summary>
		public void Refresh()
		{
			TrackCurrentPage();
			LayOut(CurrentPage);
			m_looper.RunPending();
			var screen = Render();
			if (screen != m_lastPrinted)
			{
				m_lastPrinted = screen;
				m_lastChange = DateTime.UtcNow;
				Print(string.Empty);
				Print(screen);
			}
		}

		/// <summary>
		/// What the renderers do for the page in front: each of its views gets one (platform
		/// enabled) and the page is laid out on the screen, so views have their sizes.
		/// </summary>
		static void LayOut(Page page)
		{
			if (page == null)
			{
				return;
			}
			foreach (var view in page.Descendants().OfType<VisualElement>())
			{
				view.IsPlatformEnabled = true;
			}
			var screen = new Rectangle(Point.Zero, Device.Info.ScaledScreenSize);
			if (page.Bounds != screen)
			{
				page.Layout(screen);
			}
		}

		void TrackCurrentPage()
		{
			var page = CurrentPage;
			if (page == m_shownPage || page == null)
			{
				return;
			}
			// Without IsPlatformEnabled a page keeps its alerts pending forever.
			for (Element e = page; e != null; e = e.Parent)
			{
				if (e is Page p)
				{
					p.IsPlatformEnabled = true;
				}
			}
			var previous = m_shownPage;
			m_shownPage = page;
			if (previous == null)
			{
				m_app.MainPage.SendAppearing();
			}
			else
			{
				previous.SendDisappearing();
			}
			page.SendAppearing();
		}

		#endregion

		#region Commands

		/// <summary>
		/// Runs one command; returns a message when it could not, else null. Numbers are those of
		/// the screen as it is now. Main thread only.
		/// </summary>
		public string Execute(string command)
		{
			command = (command ?? string.Empty).Trim();
			if (command.Equals("quit", StringComparison.OrdinalIgnoreCase))
			{
				m_quit = true;
				return null;
			}

			Dialog dialog;
			lock (m_lock)
			{
				dialog = m_dialogs.FirstOrDefault();
			}
			Render();

			if (dialog != null)
			{
				bool answered = command.Equals("back", StringComparison.OrdinalIgnoreCase) ? dialog.Cancel() : dialog.Answer(command);
				if (!answered)
				{
					return "Answer the dialog: " + dialog.Hint;
				}
				lock (m_lock)
				{
					m_dialogs.Remove(dialog);
				}
				return null;
			}

			var words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				m_lastPrinted = null;	// an empty line prints the screen again
				return null;
			}
			int number = 0;
			bool hasNumber = words.Length > 1 && int.TryParse(words[1], out number);
			switch (words[0].ToLowerInvariant())
			{
				case "tap":
					return hasNumber ? Tap(number) : "Usage: tap N";
				case "type":
					return hasNumber ? Type(number, words.Length > 2 ? words[2] : string.Empty) : "Usage: type N text";
				case "menu":
					return Menu(words.Length == 1 ? 1 : (hasNumber ? number : -1));
				case "back":
					return Back();
				case "up":
					return Up();
				default:
					return "Commands: tap N, type N text, menu, menu N, back, up, quit";
			}
		}

		string Tap(int number)
		{
			var target = Target(number);
			switch (target)
			{
				case null:
					return "No item " + number + " on this screen.";
				case Button button:
					if (!button.IsEnabled)
					{
						return "That button is disabled.";
					}
					button.SendClicked();
					return null;
				case Switch sw:
					sw.IsToggled = !sw.IsToggled;
					return null;
				case CheckBox box:
					box.IsChecked = !box.IsChecked;
					return null;
				case InputView _:
					return "Use: type " + number + " text";
				case RowTarget row:
					row.ListView.NotifyRowTapped(row.Index, row.Cell);
					return null;
				case View view:
					foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
					{
						tap.SendTapped(view);
					}
					return null;
				default:
					return "Item " + number + " cannot be tapped.";
			}
		}

		string Type(int number, string text)
		{
			var input = Target(number) as InputView;
			if (input == null)
			{
				return "Item " + number + " is not a text field.";
			}
			input.Text = text;
			return null;
		}

		string Menu(int number)
		{
			if (number < 1 || number > m_toolbar.Count)
			{
				return m_toolbar.Count == 0 ? "This page has no menu." : "Usage: menu N (1 to " + m_toolbar.Count + ")";
			}
			var item = m_toolbar[number - 1];
			if (!item.IsEnabled)
			{
				return "That menu item is disabled.";
			}
			((IMenuItemController)item).Activate();
			return null;
		}

		string Back()
		{
			var main = m_app.MainPage;
			if (main == null)
			{
				return null;
			}
			var modals = main.Navigation.ModalStack;
			if (modals.Count > 0)
			{
				var top = modals[modals.Count - 1];
				if (!top.SendBackButtonPressed())
				{
					main.Navigation.PopModalAsync();
				}
				return null;
			}
			if (!main.SendBackButtonPressed())
			{
				return "This is the first page: back would close the app (quit ends it).";
			}
			return null;
		}

		/// <summary>The navigation bar's back arrow: pops the top page without asking it.</summary>
		string Up()
		{
			var page = CurrentPage;
			if (page == null || !HasUpArrow(page))
			{
				return "This page has no back arrow (back is the hardware button).";
			}
			page.Navigation.PopAsync();
			return null;
		}

		static bool HasUpArrow(Page page)
		{
			return (page.Navigation?.NavigationStack?.Count ?? 0) > 1
				&& NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetHasBackButton(page);
		}

		object Target(int number)
		{
			return number >= 1 && number <= m_targets.Count ? m_targets[number - 1] : null;
		}

		#endregion

		#region Rendering

		/// <summary>
		/// The screen as text: the page in front and the open dialog. Numbers the interactive
		/// items for the commands that follow.
		/// </summary>
		public string Render()
		{
			m_targets.Clear();
			m_targetTexts.Clear();
			m_toolbar.Clear();
			var sb = new StringBuilder();
			var page = CurrentPage;
			if (page == null)
			{
				sb.Append("(no page)");
				return sb.ToString();
			}

			sb.Append("==== ").Append(page.Title).Append(" ====");
			if (HasUpArrow(page))
			{
				sb.Append("   (up)");
			}
			sb.AppendLine();

			m_toolbar.AddRange(page.ToolbarItems);
			if (m_toolbar.Count > 0)
			{
				sb.Append("menu:");
				for (int i = 0; i < m_toolbar.Count; i++)
				{
					sb.Append("  ").Append(i + 1).Append(' ').Append(ItemText(m_toolbar[i]));
				}
				sb.AppendLine();
			}

			IEnumerable<string> lines = Enumerable.Empty<string>();
			if (page is ContentPage content && content.Content != null)
			{
				lines = RenderElement(content.Content, false);
			}
			foreach (var line in lines)
			{
				sb.AppendLine(line);
			}

			Dialog dialog;
			lock (m_lock)
			{
				dialog = m_dialogs.FirstOrDefault();
			}
			if (dialog != null)
			{
				sb.AppendLine().Append(dialog.Text);
			}
			return sb.ToString().TrimEnd();
		}

		static string ItemText(ToolbarItem item)
		{
			var text = string.IsNullOrEmpty(item.Text) ? ImageName(item.IconImageSource) : item.Text;
			return item.IsEnabled ? text : text + " (disabled)";
		}

		int Number(object target)
		{
			m_targets.Add(target);
			return m_targets.Count;
		}

		/// <summary>
		/// "[N] text" for a numbered item; the text is kept for FindNumber.
		/// </summary>
		string Numbered(object target, string text)
		{
			m_targetTexts.Add(text);
			return "[" + Number(target) + "] " + text;
		}

		/// <summary>
		/// The number of the first item on the screen now whose text contains the given text, or 0.
		/// </summary>
		public int FindNumber(string text)
		{
			Render();
			int index = m_targetTexts.FindIndex(t => t.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
			return index + 1;
		}

		/// <summary>
		/// The lines an element shows. Inside list rows and tappable views (inRow) images show
		/// by name and nothing is numbered.
		/// </summary>
		List<string> RenderElement(Element element, bool inRow)
		{
			var lines = new List<string>();
			if (element is VisualElement visual && !visual.IsVisible)
			{
				return lines;
			}

			if (!inRow && element is View tappable && !(element is Button) && !(element is InputView)
				&& tappable.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
			{
				var text = string.Join(" | ", RenderElement(tappable, true).Where(l => l.Length > 0));
				if (text.Length == 0)
				{
					text = tappable is Image image ? "(" + ImageName(image.Source) + ")" : "(tap)";
				}
				lines.Add(Numbered(tappable, text));
				return lines;
			}

			switch (element)
			{
				case Label label:
					var labelText = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
					if (!string.IsNullOrWhiteSpace(labelText))
					{
						lines.AddRange(labelText.Trim().Split('\n').Select(l => l.TrimEnd('\r')));
					}
					break;

				case InputView input:
					var shown = (input as Entry)?.IsPassword == true ? new string('*', (input.Text ?? string.Empty).Length) : input.Text;
					var field = (input.Placeholder ?? string.Empty) + ": [" + shown + "]" + (input.IsEnabled ? string.Empty : " (disabled)");
					lines.Add(inRow ? field : Numbered(input, field));
					break;

				case Button button:
					var buttonText = "<" + (string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text.Trim()) + ">"
						+ (button.IsEnabled ? string.Empty : " (disabled)");
					lines.Add(inRow ? buttonText : Numbered(button, buttonText));
					break;

				case Switch sw:
					var switchText = sw.IsToggled ? "[x]" : "[ ]";
					lines.Add(inRow ? switchText : Numbered(sw, switchText));
					break;

				case CheckBox box:
					var boxText = box.IsChecked ? "[x]" : "[ ]";
					lines.Add(inRow ? boxText : Numbered(box, boxText));
					break;

				case Image image:
					if (image.Source != null)
					{
						lines.Add("(" + (inRow ? ImageName(image.Source) : ImageFile(image.Source)) + ")");
					}
					break;

				case ActivityIndicator indicator:
					if (indicator.IsRunning)
					{
						lines.Add("(working...)");
					}
					break;

				case ProgressBar progress:
					lines.Add("progress " + (int)(progress.Progress * 100) + "%");
					break;

				case WebView web:
					lines.Add("web page: " + ((web.Source as UrlWebViewSource)?.Url ?? "(html)"));
					break;

				case ListView list:
					lines.AddRange(RenderList(list, inRow));
					break;

				default:
					lines.AddRange(RenderChildren(element, inRow));
					break;
			}
			return lines;
		}

		/// <summary>
		/// The lines of a container's children; a horizontal stack, or a grid row, shows its
		/// children on one line when each shows at most one.
		/// </summary>
		List<string> RenderChildren(Element element, bool inRow)
		{
			var lines = new List<string>();
			IEnumerable<IEnumerable<Element>> groups;
			switch (element)
			{
				case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
					groups = new[] { stack.Children };
					break;
				case Grid grid:
					groups = grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).GroupBy(Grid.GetRow).Select(g => (IEnumerable<Element>)g);
					break;
				case Layout<View> layout:
					groups = layout.Children.Select(c => new Element[] { c });
					break;
				case ContentView view:
					groups = new[] { new Element[] { view.Content } };
					break;
				case ScrollView scroll:
					groups = new[] { new Element[] { scroll.Content } };
					break;
				default:
					groups = ((IElementController)element).LogicalChildren.Select(c => new[] { c });
					break;
			}
			foreach (var group in groups)
			{
				var parts = group.Where(c => c != null).Select(c => RenderElement(c, inRow)).Where(p => p.Count > 0).ToList();
				if (parts.Count > 1 && parts.All(p => p.Count == 1))
				{
					lines.Add(string.Join("  ", parts.Select(p => p[0])));
				}
				else
				{
					lines.AddRange(parts.SelectMany(p => p));
				}
			}
			return lines;
		}

		List<string> RenderList(ListView list, bool inRow)
		{
			var lines = new List<string>();
			var items = list.TemplatedItems;
			if (items.Count == 0)
			{
				lines.Add("(empty list)");
				return lines;
			}
			for (int i = 0; i < items.Count; i++)
			{
				var cell = items[i];
				var text = CellText(cell);
				if (!cell.IsEnabled)
				{
					text += " (disabled)";
				}
				lines.Add(inRow ? text : Numbered(new RowTarget(list, i, cell), text));
			}
			return lines;
		}

		string CellText(Cell cell)
		{
			switch (cell)
			{
				case ViewCell viewCell:
					return viewCell.View == null ? string.Empty : string.Join(" | ", RenderElement(viewCell.View, true).Where(l => l.Length > 0));
				case ImageCell imageCell:
					return "(" + ImageName(imageCell.ImageSource) + ") " + Join(imageCell.Text, imageCell.Detail);
				case TextCell textCell:
					return Join(textCell.Text, textCell.Detail);
				case SwitchCell switchCell:
					return (switchCell.On ? "[x] " : "[ ] ") + switchCell.Text;
				case EntryCell entryCell:
					return entryCell.Label + ": [" + entryCell.Text + "]";
				default:
					return cell.ToString();
			}
		}

		static string Join(string text, string detail)
		{
			return string.IsNullOrEmpty(detail) ? text : text + " | " + detail;
		}

		static string ImageName(ImageSource source)
		{
			switch (source)
			{
				case FileImageSource file:
					return file.File;
				case UriImageSource uri:
					return uri.Uri?.ToString();
				case null:
					return "image";
				default:
					return "image";
			}
		}

		/// <summary>
		/// A page-level image by name; one from a stream is written once to a .png file in the
		/// temp folder, whose path is shown.
		/// </summary>
		string ImageFile(ImageSource source)
		{
			if (!(source is StreamImageSource streamSource) || streamSource.Stream == null)
			{
				return ImageName(source);
			}
			if (!m_imageFiles.TryGetValue(source, out var path))
			{
				path = Path.Combine(Path.GetTempPath(), "coldchain-image-" + Process.GetCurrentProcess().Id + "-" + (++m_imageCount) + ".png");
				using (var stream = streamSource.Stream(CancellationToken.None).GetAwaiter().GetResult())
				using (var file = File.Create(path))
				{
					stream.CopyTo(file);
				}
				m_imageFiles.Add(source, path);
			}
			return path;
		}

		class RowTarget
		{
			public RowTarget(ListView listView, int index, Cell cell)
			{
				ListView = listView;
				Index = index;
				Cell = cell;
			}

			public ListView ListView { get; }
			public int Index { get; }
			public Cell Cell { get; }
		}

		#endregion

		#region Dialogs

		void AddDialog(Dialog dialog)
		{
			lock (m_lock)
			{
				m_dialogs.Add(dialog);
			}
		}

		internal void Toast(string message)
		{
			lock (m_lock)
			{
				m_toasts.Add(message);
			}
			Print("[toast] " + message);
		}

		internal void ShowLoading(string message)
		{
			Loading = message ?? string.Empty;
			Print("[loading] " + message);
		}

		internal void HideLoading()
		{
			if (Loading != null)
			{
				Loading = null;
				m_lastChange = DateTime.UtcNow;
			}
		}

		internal Task<PromptResult> Prompt(PromptConfig config)
		{
			var dialog = new PromptDialog(config);
			AddDialog(dialog);
			return dialog.Result.Task;
		}

		abstract class Dialog
		{
			public abstract string Text { get; }
			public abstract string Hint { get; }

			/// <summary>Takes the answer; false if it is not one.</summary>
			public abstract bool Answer(string line);

			/// <summary>Back pressed: dismisses the dialog.</summary>
			public abstract bool Cancel();

			protected static string Header(string kind, string title, string message)
			{
				var sb = new StringBuilder("---- ").Append(kind);
				if (!string.IsNullOrEmpty(title))
				{
					sb.Append(": ").Append(title);
				}
				sb.AppendLine(" ----");
				if (!string.IsNullOrEmpty(message))
				{
					sb.AppendLine(message.Trim());
				}
				return sb.ToString();
			}

			/// <summary>The index of the option the line names, by number or text; -1 if none.</summary>
			protected static int Choose(string line, IList<string> options)
			{
				int number;
				if (int.TryParse(line, out number) && number >= 1 && number <= options.Count)
				{
					return number - 1;
				}
				for (int i = 0; i < options.Count; i++)
				{
					if (string.Equals(options[i], line, StringComparison.OrdinalIgnoreCase))
					{
						return i;
					}
				}
				return -1;
			}

			protected static string Options(IList<string> options)
			{
				return string.Join("  ", options.Select((o, i) => "(" + (i + 1) + ") " + o));
			}
		}

		class AlertDialog : Dialog
		{
			readonly AlertArguments m_args;
			readonly List<string> m_options = new List<string>();

			public AlertDialog(AlertArguments args)
			{
				m_args = args;
				if (args.Accept != null)
				{
					m_options.Add(args.Accept);
				}
				if (args.Cancel != null)
				{
					m_options.Add(args.Cancel);
				}
			}

			public override string Text
			{
				get { return Header("alert", m_args.Title, m_args.Message) + Options(m_options); }
			}

			public override string Hint
			{
				get { return Options(m_options); }
			}

			public override bool Answer(string line)
			{
				int index = Choose(line, m_options);
				if (index < 0 && !(m_options.Count == 1 && line.Length == 0))
				{
					return false;
				}
				// Accept is the first option when there is one; the only button of a one-button
				// alert is its cancel.
				m_args.SetResult(m_args.Accept != null && index <= 0);
				return true;
			}

			public override bool Cancel()
			{
				m_args.SetResult(false);
				return true;
			}
		}

		class SheetDialog : Dialog
		{
			readonly ActionSheetArguments m_args;
			readonly List<string> m_options = new List<string>();

			public SheetDialog(ActionSheetArguments args)
			{
				m_args = args;
				m_options.AddRange(args.Buttons ?? Enumerable.Empty<string>());
				if (args.Destruction != null)
				{
					m_options.Add(args.Destruction);
				}
				if (args.Cancel != null)
				{
					m_options.Add(args.Cancel);
				}
			}

			public override string Text
			{
				get { return Header("choose", m_args.Title, null) + string.Join(Environment.NewLine, m_options.Select((o, i) => "(" + (i + 1) + ") " + o)); }
			}

			public override string Hint
			{
				get { return "a number from 1 to " + m_options.Count + ", or back"; }
			}

			public override bool Answer(string line)
			{
				int index = Choose(line, m_options);
				if (index < 0)
				{
					return false;
				}
				m_args.SetResult(m_options[index]);
				return true;
			}

			public override bool Cancel()
			{
				m_args.SetResult(null);
				return true;
			}
		}

		class PromptDialog : Dialog
		{
			readonly PromptConfig m_config;

			public PromptDialog(PromptConfig config)
			{
				m_config = config;
			}

			public TaskCompletionSource<PromptResult> Result { get; } = new TaskCompletionSource<PromptResult>();

			public override string Text
			{
				get { return Header("prompt", m_config.Title, m_config.Message) + "[" + m_config.Text + "]  " + Hint; }
			}

			public override string Hint
			{
				get { return "type the answer (" + m_config.OkText + "; an empty line keeps [" + m_config.Text + "]), or back (" + m_config.CancelText + ")"; }
			}

			public override bool Answer(string line)
			{
				Result.TrySetResult(new PromptResult(true, line.Length == 0 ? m_config.Text : line));
				return true;
			}

			public override bool Cancel()
			{
				Result.TrySetResult(new PromptResult(false, null));
				return true;
			}
		}

		/// <summary>
		/// Acr.UserDialogs through this renderer.
		/// </summary>
		class RendererUserDialogs : IUserDialogs
		{
			readonly TextRenderer m_renderer;

			public RendererUserDialogs(TextRenderer renderer)
			{
				m_renderer = renderer;
			}

			public void ShowLoading(string title = null)
			{
				m_renderer.ShowLoading(title);
			}

			public void HideLoading()
			{
				m_renderer.HideLoading();
			}

			public void Toast(ToastConfig config)
			{
				m_renderer.Toast(config.Message);
			}

			public Task<PromptResult> PromptAsync(PromptConfig config)
			{
				return m_renderer.Prompt(config);
			}
		}

		#endregion
	}
}
