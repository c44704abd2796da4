namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// One numbered photo placeholder of the originals grid, drawn in its colour.
    /// </summary>
    public class PhotoNumberAndColor
    {
        public int PhotoNumber { get; set; }

        public string Color { get; set; }
    }
}
