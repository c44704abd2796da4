/*
 * Plain data holder with four string properties for file-related values and an integer Order;
 * nothing is initialized.
 */
namespace dslrBooth.Core.Classes
{
    public class AnimatedVideoAndGifFileInfo
    {
        public string File { get; set; }
        public string ResizedFile { get; set; }
        public string Overlay { get; set; }
        public string Outfile { get; set; }
        public int Order { get; set; }
        public AnimatedVideoAndGifFileInfo()
        {

        }
    }
}
