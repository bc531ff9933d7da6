// Stand-in for the Front API: what an input dialog answers.
namespace Brarovo.Front.Api.Data.View
{
    public abstract class InputDialogResult
    {
    }
}
