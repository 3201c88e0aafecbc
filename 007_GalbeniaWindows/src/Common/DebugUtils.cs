/*
 * Collects debugging helpers. TraceDump and Log turn an object graph into indented text, and Trace
 * sends any text both to a read-only console in a popup at the host's bottom-right corner and to
 * the debugger output. Calls from any thread other than the one recorded at class initialization
 * are queued onto the root visual's dispatcher. The console is built on first use and grows until
 * a plain key press or a double-click clears it; a double-click first copies the text into a new
 * browser window. DumpUI prints the visual tree through the same path, while DesignLog and Assert
 * stand apart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Galbenia.Common;
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Common {
	public static class DebugUtils {
		#region TEMP
		private static Popup popup;
		private static TraceConsole traceConsole;
		private static bool testing;
		private static bool dataGridTesting = false;

		private class TraceConsole : InnerMemoEdit {
			DoubleClickHelper doubleClickHelper;

			public TraceConsole(MouseButtonEventHandler onDoubleClick)
			{
				this.WordWrap = false;
				this.doubleClickHelper = new DoubleClickHelper(this, onDoubleClick);
			}

			protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
				base.OnMouseLeftButtonDown(e);
				doubleClickHelper.DoMouseLeftButtonDown(e);
			}
		}

		private static void AppendLine(StringBuilder sb, string indentationPadding, string name, string value) {
			sb.Append(indentationPadding).Append(name).AppendLine(value);
		}

		/// <summary>
		/// Writes one line per value, and recurses with two more spaces of indentation per level.
		/// Top-level strings are printed bare and nested ones are quoted. A list holding 5 and "a"
		/// gives "{List`1}", then "  [0]: 5" and "  [1]: \"a\"".
		/// </summary>
		private static void TraceDump(StringBuilder sb, object obj, string name, bool quotedString, string indentationPadding, Galbenia.Collections.ArrayList loopArray) {
			if (!string.IsNullOrEmpty(name)) {
				name += ": ";
			}
			if (obj == null) {
				AppendLine(sb, indentationPadding, name, "null");
			} else {
				Type type = obj.GetType();
				if (type == typeof(string)) {
					string text = obj.ToString();
					AppendLine(sb, indentationPadding, name, quotedString ? "\"" + text + "\"" : text);
				} else if (type == typeof(DateTime)) {
					AppendLine(sb, indentationPadding, name, DateUtils.DateTimeToStr((DateTime)obj));
				} else if (type.IsPrimitive || type == typeof(decimal) || type.IsEnum) {
					AppendLine(sb, indentationPadding, name, obj.ToString());
				} else if (obj is Galbenia.Windows.Controls.IControl) {
					string appendName = ((FrameworkElement)obj).Name;
					if (string.IsNullOrEmpty(appendName) && obj is ILabeledControl) {
						appendName = ((ILabeledControl)obj).Label;
					}
					if (string.IsNullOrEmpty(appendName) && obj is IDataBoundControl) {
						appendName = ((IDataBoundControl)obj).DataField;
					}
					if (!string.IsNullOrEmpty(appendName)) {
						appendName = "(" + appendName + ")";
					}
					AppendLine(sb, indentationPadding, name, obj.GetType().Name + appendName);
				} else {
					#region 複合類別
					// loopArray holds only the objects on the current path from the root, so a
					// reference back to an ancestor prints "..." instead of recursing forever.
					// Each object is removed again after its children are done, so an object
					// reached through two separate branches is printed in full both times.
					if (loopArray == null) {
						loopArray = new Galbenia.Collections.ArrayList();
					} else if (loopArray.Contains(obj)) {
						AppendLine(sb, indentationPadding, name, "...");
						return;
					}
					loopArray.Add(obj);
					AppendLine(sb, indentationPadding, name, "{" + type.Name + "}");

					object o;
					int index;

					indentationPadding += "  ";
					// IDictionary is tested first because a dictionary is also IEnumerable.
					// Entries are named by key. Composite types that are neither print only their
					// {TypeName} header.
					if (obj is IDictionary) {
						foreach (DictionaryEntry item in (IDictionary)obj) {
							o = item.Value;
							TraceDump(sb, o, item.Key.ToString(), true, indentationPadding, loopArray);
						}
					} else if (obj is System.Collections.IEnumerable) {
						index = 0;
						foreach (object item in (System.Collections.IEnumerable)obj) {
							o = item;
							TraceDump(sb, o, '[' + index.ToString() + ']', true, indentationPadding, loopArray);
							index++;
						}
					} 

					loopArray.Remove(obj);
				}
				#endregion
			}
		}

		/// <summary>輸出到追蹤主控台</summary>
		public static void TraceDump(object obj) {
			StringBuilder sb = new StringBuilder();
			TraceDump(sb, obj, null, false, null, null);
			Trace(sb.ToString());
		}

		/// <summary>
		/// Does nothing unless IsTesting is set; otherwise the dump is prefixed with the current
		/// time and a space.
		/// </summary>
		public static void Log(object obj) {
			if (!IsTesting)
				return;

			StringBuilder sb = new StringBuilder();
			sb.Append(DateUtils.DateTimeToStr(DateTime.Now) + " ");
			TraceDump(sb, obj, null, false, null, null);
			Trace(sb.ToString());
		}

		internal static bool IsTesting {
			get { return testing; }
			set { testing = value; }
		}

		internal static bool IsDataGridTesting {
			get { return dataGridTesting; }
			set { dataGridTesting = value; }
		}

		private static int mainThreadId = Thread.CurrentThread.ManagedThreadId;

		/// <summary>
		/// On another thread the write is queued with BeginInvoke and the call returns at once,
		/// without waiting for the text to appear.
		/// </summary>
		internal static void Trace(string text) {
			if (Thread.CurrentThread.ManagedThreadId == mainThreadId) {
				DoTrace(text);
			} else {
				UIUtils.ApplicationRootVisual.Dispatcher.BeginInvoke(() => DoTrace(text));
			}
		}

		private static void DoTrace(string text) {
			AppendConsole(text);
			AppendTrace(text);
		}

		/// <summary>
		/// Text is appended as given, so callers supply their own line breaks. The 300 by 200 box
		/// is re-placed from the current host size on every call; for an 800 by 600 host it sits at
		/// offset (500, 400). The caret is moved after the newest text.
		/// </summary>
		private static void AppendConsole(string text) {
			if (popup == null) {
				popup = new Popup();
				traceConsole = new TraceConsole(TextBox_DoubleClick);
				traceConsole.IsReadOnly = true;
				traceConsole.Width = 300;
				traceConsole.Height = 200;
				traceConsole.KeyDown += TextBox_KeyDown;
				popup.Child = traceConsole;
			} else {
				popup.IsOpen = false;
			}
			Size appSize = UIUtils.ApplicationHostSize;
			popup.HorizontalOffset = appSize.Width - 300;
			popup.VerticalOffset = appSize.Height - 200;
			string newText = traceConsole.Text + text;
			traceConsole.Text = newText;
			traceConsole.SelectionStart = newText.Length;
			popup.IsOpen = true;
		}

		/// <summary>
		/// Any key pressed without Shift, Ctrl or Alt clears and hides the console and is marked
		/// handled. Keys held with a modifier, such as Ctrl+C, reach the text box unchanged.
		/// </summary>
		private static void TextBox_KeyDown(object sender, KeyEventArgs e) {
			bool shiftKey, controlKey, altKey;
			KeyboardUtils.GetMetaKeyState(out shiftKey, out controlKey, out altKey);
			if ((!controlKey) && (!shiftKey) && (!altKey)) {
				Clear();
				e.Handled = true;
			}
		}

		private static void Clear() {
			traceConsole.Text = string.Empty;
			popup.IsOpen = false;
		}

		/// <summary>
		/// If the window or its document object cannot be obtained, an AbortException is thrown
		/// before Clear, so the console keeps its text.
		/// </summary>
		private static void TextBox_DoubleClick(object sender, MouseButtonEventArgs e) {
			HtmlWindow win = HtmlPage.Window.Navigate(new Uri("about:blank", UriKind.Absolute), "_blank");
			if (win == null) throw new AbortException("HtmlPage.Window.Navigate 出错");
			ScriptObject doc = win.GetProperty("document") as ScriptObject;
			if (doc == null) throw new AbortException("win.GetProperty(\"document\") 出错，值为 " + win.GetProperty("document"));
			doc.Invoke("open", "text/plain", "replace");
			doc.Invoke("writeln", traceConsole.Text);
			doc.Invoke("close");
			Clear();
		}

		private static void AppendTrace(string text) {
			System.Diagnostics.Debug.WriteLine(text);
		}

		internal static void DumpUI(UIElement ui) {
			DoDumpUI(ui, 0);
		}

		/// <summary>
		/// Depth-first walk that prints each element's full type name, indented two spaces per
		/// level, plus HorizontalAlignment for FrameworkElements. An element that is not Visible
		/// prints no line, but its children are still visited and printed.
		/// </summary>
		private static void DoDumpUI(DependencyObject parent, int ident) {
			bool isVisible = true;
			string text = new string(' ', ident) + parent.GetType().FullName;
			if (parent is FrameworkElement) {
				FrameworkElement fe = (FrameworkElement)parent;
				text += " " + fe.HorizontalAlignment;
				isVisible = fe.Visibility == Visibility.Visible;
			}
			text += Environment.NewLine;
			if (isVisible) {
				Trace(text);
			}
			int childCount = VisualTreeHelper.GetChildrenCount(parent);
			int newIdent = ident + 2;
			// A ContentControl with no visual children yet has its Content walked directly, when
			// that content is a DependencyObject.
			if (childCount == 0 && parent is ContentControl) {
				object content = ((ContentControl)parent).Content;
				if (content is DependencyObject) {
					DoDumpUI((DependencyObject)content, newIdent);
				}
			}
			for (int i = 0; i < childCount; i++) {
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);
				DoDumpUI(child, newIdent);
			}
		}
		#endregion

		/// <summary>記錄到檔案中</summary>
		internal static void DesignLog(string message) {
			// Runs only inside a design tool. Each call opens the fixed file, appends one
			// timestamped line and closes it.
			if (!DesignerProperties.IsInDesignTool) {
				return;
			}
			FileMode mode = File.Exists(@"c:\DesignLog.txt") ? FileMode.Append : FileMode.Create;
			using (FileStream fileStream = new FileStream(@"c:\DesignLog.txt", mode)) {
				using (StreamWriter sw = new StreamWriter(fileStream)) {
					sw.WriteLine(DateUtils.DateTimeToStr(DateTime.Now) + " " + message);
				}
			}
		}

		#region 斷言函式

		internal static void Assert(bool condition) {
			Assert(condition, "断言失败");
		}

		/// <summary>
		/// A failure surfaces as an InvalidOperationException carrying the message; the
		/// one-argument overload supplies a fixed message.
		/// </summary>
		internal static void Assert(bool condition, string message) {
			if (!condition) throw new InvalidOperationException(message);
		}
		#endregion
	}
}
