// Stand-in for the Front API: the popups that the host shows to the person at the terminal.
using Brarovo.Front.Api.Data.View;

namespace Brarovo.Front.Api.UI
{
    public interface IViewManager
    {
        bool ShowOkCancelPopup(string title, string message, string okButtonText, string cancelButtonText);
        string ShowKeyboard(string caption, string initialText, bool multiline, int maxTextLength,
            bool capitalize, bool isPassword, string okButtonText, string cancelButtonText);
        InputDialogResult ShowInputDialog(string title, InputDialogTypes type, int initialValue,
            string okButtonText, string cancelButtonText);
        void ShowOkPopup(string title, string message, string okButtonText);
    }
}
