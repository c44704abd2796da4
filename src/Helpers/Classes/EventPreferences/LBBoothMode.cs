namespace Helpers.Classes.EventPreferences
{
    /// <summary>
    /// Which session kinds the booth offers besides photos.
    /// </summary>
    public class LBBoothMode
    {
        public bool Gif { get; set; }
        public bool IsBoomerang { get; set; }
        public bool IsVideo { get; set; }
    }
}
