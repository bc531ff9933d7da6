namespace Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects
{
    /// <summary>
    /// A button state's image: its file name, the URL to download it from, and the layout's
    /// revision as text.
    /// </summary>
    public class ButtonsBitMapData
    {
        public ButtonsBitMapData(string bitmap, string filepath, string revision)
        {
            Bitmap = bitmap;
            Filepath = filepath;
            Revision = revision;
        }

        public string Bitmap { get; }
        public string Filepath { get; }
        public string Revision { get; }
    }
}
