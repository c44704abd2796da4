using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace dslrBooth.Core.Controls
{
    /// <summary>
    /// An Image that is hit only where its picture is not transparent, so clicks on transparent
    /// parts reach what lies below it.
    /// </summary>
    public class OpaqueClickableImage : Image
    {
        /// <summary>
        /// Hit test for a point given in the coordinates of the image's parent.
        /// </summary>
        public HitTestResult HitTest(PointHitTestParameters hitTestParameters)
        {
            return HitTestCore(new PointHitTestParameters(((UIElement)VisualParent).TranslatePoint(hitTestParameters.HitPoint, this)));
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // The point is mapped from the rendered size to the bitmap's pixels.
            if (Source is not BitmapSource source || RenderSize.Width <= 0 || RenderSize.Height <= 0)
                return null;
            var x = (int)(hitTestParameters.HitPoint.X * source.PixelWidth / RenderSize.Width);
            var y = (int)(hitTestParameters.HitPoint.Y * source.PixelHeight / RenderSize.Height);
            if (x < 0 || y < 0 || x >= source.PixelWidth || y >= source.PixelHeight)
                return null;
            var pixel = new byte[4];
            new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0).CopyPixels(new Int32Rect(x, y, 1, 1), pixel, 4, 0);
            return pixel[3] == 0 ? null : new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
    }
}
