// The example host's screen: shows the plug-in's popups on the console and reads the answers.
using System;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.UI;

namespace ExampleHost
{
    /// <summary>
    /// Implements the host's view manager on the console, printing each prompt with its title and
    /// reading one line for the answer.
    /// </summary>
    public class ConsoleViewManager : IViewManager
    {
        public bool ShowOkCancelPopup(string title, string message, string okButtonText, string cancelButtonText)
        {
            Console.WriteLine($"== {title}\n{message}\n[{okButtonText ?? "OK"}: type ok / {cancelButtonText ?? "Cancel"}: anything else]");
            // Only "ok" counts as OK, in any letter case and with surrounding spaces trimmed. Any
            // other line returns false, and so does end of input (a null line), so a closed
            // console means cancel.
            return string.Equals(Console.ReadLine()?.Trim(), "ok", StringComparison.OrdinalIgnoreCase);
        }

        public string ShowKeyboard(string caption, string initialText, bool multiline, int maxTextLength,
            bool capitalize, bool isPassword, string okButtonText, string cancelButtonText)
        {
            Console.WriteLine($"== {caption} (suggested: {initialText}; an empty line sends empty text)");
            // The line is returned as typed. End of input gives empty text, not null.
            return Console.ReadLine() ?? string.Empty;
        }

        public InputDialogResult ShowInputDialog(string title, InputDialogTypes type, int initialValue,
            string okButtonText, string cancelButtonText)
        {
            Console.WriteLine($"== {title} (shown: {initialValue}; a line that is no number dismisses the dialog)");
            // A line that parses as an integer becomes a NumberInputDialogResult, e.g. "42" gives
            // 42. Anything else returns null, including "4x", an empty line or end of input.
            return int.TryParse(Console.ReadLine(), out var number) ? new NumberInputDialogResult(number) : null;
        }

        public void ShowOkPopup(string title, string message, string okButtonText)
        {
            // Only prints; nothing is read, so the host does not wait for an answer.
            Console.WriteLine($"== {title}\n{message}");
        }
    }
}
