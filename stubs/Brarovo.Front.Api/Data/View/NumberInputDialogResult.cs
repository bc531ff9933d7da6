// Stand-in for the Front API: the number entered in a number input dialog.
namespace Brarovo.Front.Api.Data.View
{
    public class NumberInputDialogResult : InputDialogResult
    {
        public NumberInputDialogResult(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
