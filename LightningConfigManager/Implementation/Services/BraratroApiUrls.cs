/*
 * Builds three relative endpoint paths, buttons, codes and screens, by appending each name to one
 * shared base path.
 */
namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public static class BraratroApiUrls
{
    const string BaseUrl = "/api/internal/lposmanager/client/";
    public const string Buttons = BaseUrl + "buttons";
    public const string Codes = BaseUrl + "codes";
    public const string Screens = BaseUrl + "screens";
}
}
