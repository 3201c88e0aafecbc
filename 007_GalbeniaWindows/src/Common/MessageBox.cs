/*
 * Static entry points that open modal message, confirm, choice and input dialogs. The user's
 * answer goes to a callback when the dialog's Closed event fires, not to a return value. Show,
 * Confirm and Ask build a MessageBoxForm of type 0, 1 or 2, and Prompt builds a PromptForm. Each
 * callback casts the form's untyped Result to the type that kind of form stores.
 */
using System;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
    public static class MessageBox
    {
        // Show
        public static void Show(string message)
        {
            Show(message, null);
        }

        // Show
        public static void Show(string message, MessageBoxShowClosedHandler onClosed)
        {
            Show(message, null, onClosed);
        }

        // Show
        public static void Show(string message, Form targetForm, MessageBoxShowClosedHandler onClosed)
        {
            // Only this Show overload passes the text through UIUtils.ConvertLanguage; Confirm,
            // Ask and Prompt display the message as given.
            message = UIUtils.ConvertLanguage(message);
            MessageBoxForm showForm = new MessageBoxForm(message, 0, true, null);
            if (targetForm != null)
            {
                // The flag is set on the target form before the box opens and is not reset here
                // when the box closes.
                targetForm.NotifyDisableClose = true;
            }
            showForm.Closed += (s3, e3) =>
            {
                if (onClosed != null)
                {
                    onClosed();
                }
            };
            showForm.ShowModal();
        }

        /// <summary>
        /// Wraps Confirm so that onOk runs only when the answer is true, which is the OK button's
        /// tag; a false answer or a null onOk does nothing.
        /// </summary>
        public static void ConfirmOk(string message, Action onOk)
        {
            Confirm(message, result =>
            {
                if (result && onOk != null)
                {
                    onOk();
                }
            });
        }

        // Confirm
        public static void Confirm(string message, MessageBoxConfirmClosedHandler onClosed)
        {
            MessageBoxForm showForm = new MessageBoxForm(message, 1, true, null);
            showForm.Closed += (s3, e3) =>
            {
                if (onClosed != null)
                {
                    // The cast holds on any close because a type-1 form starts with Result false,
                    // and its OK and Cancel buttons store a boxed true and false.
                    onClosed((bool)showForm.Result);
                }
            };
            showForm.ShowModal();
        }

        // Ask
        public static void Ask(string message, string[] buttons, MessageBoxAskClosedHandler onClosed)
        {
            Ask(message, buttons, false, onClosed);
        }

        // Ask
        public static void Ask(string message, string[] buttons, bool escClose, MessageBoxAskClosedHandler onClosed)
        {
            MessageBoxForm showForm = new MessageBoxForm(message, 2, escClose, buttons);
            showForm.Closed += (s3, e3) =>
            {
                if (onClosed != null)
                {
                    // Result is the zero-based index of the clicked button, or -1, which is both
                    // the preset value and the hidden Esc button's tag.
                    onClosed((int)showForm.Result);
                }
            };
            showForm.ShowModal();
        }

        // Prompt
        public static void Prompt(string message, string value, MessageBoxPromptClosedHandler onClosed)
        {
            Prompt(message, value, false, onClosed);
        }

        // Prompt
        public static void Prompt(string message, string value, bool required, MessageBoxPromptClosedHandler onClosed)
        {
            // Passing isNumber false selects the 50-character text editor, so the -1 scale is
            // never used.
            PromptForm showForm = new PromptForm(message, value, false, -1, required);
            showForm.Closed += (s3, e3) =>
            {
                if (onClosed != null)
                {
                    // Result stays null unless OK was clicked, so onClosed receives null when the
                    // prompt closes any other way.
                    onClosed((string)showForm.Result);
                }
            };
            showForm.ShowModal();
        }

        // Prompt
        public static void Prompt(string message, decimal? value, int decimalScale, bool required, MessageBoxPromptClosedHandler<decimal?> onClosed)
        {
            PromptForm showForm = new PromptForm(message, value, true, decimalScale, required);
            showForm.Closed += (s3, e3) =>
            {
                if (onClosed != null)
                {
                    onClosed((decimal?)showForm.Result);
                }
            };
            showForm.ShowModal();
        }
    }
}
