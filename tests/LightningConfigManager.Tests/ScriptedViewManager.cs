/*
 * Answers the plug-in's dialogs as a scripted user: OK/Cancel popups return the confirm flag, the
 * keyboard returns the given text whatever that flag is, and number dialogs return the given
 * number.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.View;
using Brarovo.Front.Api.UI;

namespace LightningConfigManager.Tests;

/// <summary>
/// The person at the host's screen: confirms or cancels, types the given text and number, and
/// the popups' titles are kept.
/// </summary>
public class ScriptedViewManager : IViewManager
{
    private readonly bool _confirm;
    private readonly string _text;
    private readonly int _number;

    public ScriptedViewManager(bool confirm, string text = null, int number = 0)
    {
        _confirm = confirm;
        _text = text;
        _number = number;
    }

    /// <summary>
    /// Popup titles and keyboard captions in the order they were shown; number dialogs are not
    /// recorded.
    /// </summary>
    public List<string> Shown { get; } = new();

    public bool ShowOkCancelPopup(string title, string message, string okButtonText, string cancelButtonText)
    {
        Shown.Add(title);
        return _confirm;
    }

    public string ShowKeyboard(string caption, string initialText, bool multiline, int maxTextLength,
        bool capitalize, bool isPassword, string okButtonText, string cancelButtonText)
    {
        Shown.Add(caption);
        return _text;
    }

    /// <summary>
    /// All arguments are ignored.
    /// </summary>
    public InputDialogResult ShowInputDialog(string title, InputDialogTypes type, int initialValue,
        string okButtonText, string cancelButtonText) => new NumberInputDialogResult(_number);

    public void ShowOkPopup(string title, string message, string okButtonText) => Shown.Add(title);
}
