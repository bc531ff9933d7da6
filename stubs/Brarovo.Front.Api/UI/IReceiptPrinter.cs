// Stand-in for the Front API: the terminal's receipt printer, handed to plug-ins-menu callbacks.
namespace Brarovo.Front.Api.UI
{
    public interface IReceiptPrinter
    {
    }
}
