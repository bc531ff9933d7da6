// Stand-in for the Front API: kinds of input dialog.
namespace Brarovo.Front.Api.Data.View
{
    public enum InputDialogTypes
    {
        NumberInputDialog
    }
}
