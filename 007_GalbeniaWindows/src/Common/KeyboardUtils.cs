/*
 * Reads the live WPF modifier-key state, turns packed Shortcut values into HotkeyInfo records and
 * matches them against key events, and maps key events to the characters they would type.
 * MatchShortcut decodes a Shortcut with ShortcutToHotkey and then calls MatchHotkey. MatchHotkey
 * and KeyToChar both read modifiers through GetMetaKeyState, which takes them from
 * Keyboard.Modifiers when called and not from the event. In that state the Windows key counts as
 * Ctrl. KeyToChar tries key ranges and a fixed switch first, and passes any other key's platform
 * key code to KeyCodeToChar.
 */
namespace Galbenia.Windows.Common
{
	using System;
	using System.Windows;
	using System.Windows.Input;
	using Galbenia.Windows.Controls;

	public static class KeyboardUtils
	{
		internal static void GetMetaKeyState(out bool ctrl, out bool shift)
		{
			// Ctrl counts as held when either Control or the Windows key is down, so Windows+A
			// reads the same as Ctrl+A.
			ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
			ctrl |= (Keyboard.Modifiers & ModifierKeys.Windows) == ModifierKeys.Windows;
			shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
		}

		internal static void GetMetaKeyState(out bool ctrl, out bool shift, out bool alt)
		{
			GetMetaKeyState(out ctrl, out shift);
			alt = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
		}

		public static bool IsShiftKeyDown
		{
			get
			{
				return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
			}
		}

		public static bool IsControlKeyDown
		{
			get
			{
				return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
			}
		}

		public static bool IsAltKeyDown
		{
			get
			{
				return (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
			}
		}

		internal static HotkeyInfo ShortcutToHotkey(Shortcut shortcut)
		{
			// None has no hotkey, and MatchHotkey then returns false.
			if (shortcut == Shortcut.None)
				return null;
			int keyValue = (int)shortcut;

			// The low 16 bits hold the key code and the bits above hold modifier flags: 1 for
			// Shift, 2 for Ctrl, 4 for Alt. For example, (2 << 16) | 65 gives key code 65 with
			// Ctrl only.
			int keyCode = keyValue & 0xFFFF;
			int flags = keyValue >> 16;
			bool shiftKey = (flags & 1) > 0;
			bool ctrlKey = (flags & 2) > 0;
			bool altKey = (flags & 4) > 0;
			return new HotkeyInfo(keyCode, shiftKey, ctrlKey, altKey);
		}

		internal static bool MatchShortcut(Shortcut shortcut, System.Windows.Input.KeyEventArgs e)
		{
			HotkeyInfo keyInfo = ShortcutToHotkey(shortcut);
			return MatchHotkey(keyInfo, e);
		}

		internal static bool MatchHotkey(HotkeyInfo hotkey, KeyEventArgs e)
		{
			if (hotkey == null)
			{
				return false;
			}
			bool ctrl;
			bool shift;
			bool alt;
			GetMetaKeyState(out ctrl, out shift, out alt);
			// Each modifier must match exactly, so a hotkey without Shift does not fire while
			// Shift is held.
			bool result = 
				hotkey.KeyCode == (int)e.PlatformKeyCode
				&& hotkey.ShiftKey == shift 
				&& hotkey.CtrlKey == ctrl
				&& hotkey.AltKey == alt;
			return result;
		}

		internal static char? KeyToChar(KeyEventArgs e)
		{
			bool shift;
			bool ctrl;
			bool alt;
			GetMetaKeyState(out ctrl, out shift, out alt);

			Key key = e.Key;

			// Any Ctrl or Alt chord types nothing, except Ctrl+Space, which gives a space even
			// with Alt also down.
			if (ctrl || alt)
			{
				if (ctrl && key == Key.Space)
				{
					return ' ';
				}
				return null;
			}
			// With Shift held, top-row digits are not handled here and go to KeyCodeToChar, which
			// returns their shifted symbols. Numpad digits ignore Shift.
			if (!shift && key >= Key.D0 && key <= Key.D9)
			{
				return (char)('0' + (key - Key.D0));
			}
			if (key >= Key.NumPad0 && key <= Key.NumPad9)
			{
				return (char)('0' + (key - Key.NumPad0));
			}
			if (key >= Key.A && key <= Key.Z)
			{
				// Letter case depends only on Shift: Key.C gives 'c', or 'C' with Shift.
				char c = shift ? 'A' : 'a';
				return (char)(c + (key - Key.A));
			}
			switch (key)
			{
				case Key.Space: 
					return ' ';
				case Key.Decimal: 
					return '.';
				case Key.Add: 
					return '+';
				case Key.Subtract: 
					return '-';
				case Key.Multiply: 
					return '*';
				case Key.Divide: 
					return '/';
			}
			// Keys not handled above are looked up by platform key code, and the result is null
			// when that lookup fails too.
			return KeyCodeToChar(e.PlatformKeyCode, shift);
		}

		private static char? KeyCodeToChar(int keyCode, bool shift)
		{
			// The index is the code minus the start of its range. Shifted code 48 gives ')' and 50
			// gives '@'. Unshifted 188 gives ','. Shifted 220 gives '|'.
			if (shift && keyCode >= 48 && keyCode <= 57)
			{
				return ")!@#$%^&*("[keyCode - 48];
			}

			string keyChars;
			if (keyCode >= 186 && keyCode <= 192)
			{
				keyChars = shift ? ":+<_>?~" : ";=,-./`";
				return keyChars[keyCode - 186];
			}
			else if (keyCode >= 219 && keyCode <= 222)
			{
				keyChars = shift ? "{|}\"" : "[\\]'";
				return keyChars[keyCode - 219];
			}
			return null;
		}
	}

	/// <summary>
	/// Immutable key code plus the three modifier flags, as decoded by ShortcutToHotkey.
	/// </summary>
	internal class HotkeyInfo
	{
		public HotkeyInfo(int keyCode, bool shiftKey, bool ctrlKey, bool altKey)
		{
			this.keyCode = keyCode;
			this.shiftKey = shiftKey;
			this.ctrlKey = ctrlKey;
			this.altKey = altKey;
		}

		public int KeyCode
		{
			get
			{
				return keyCode;
			}
		}

		public bool ShiftKey
		{
			get
			{
				return shiftKey;
			}
		}

		public bool CtrlKey
		{
			get
			{
				return ctrlKey;
			}
		}

		public bool AltKey
		{
			get
			{
				return altKey;
			}
		}

		internal int Depth
		{
			get
			{
				// One for the key plus one for each modifier, so the result is 1 to 4.
				// Ctrl+Shift+K gives 3.
				int result = 1;
				if (ShiftKey)
				{
					result++;
				}
				if (CtrlKey)
				{
					result++;
				}
				if (AltKey)
				{
					result++;
				}
				return result;
			}
		}

		private int keyCode;

		private bool shiftKey;

		private bool ctrlKey;

		private bool altKey;
	}
}
