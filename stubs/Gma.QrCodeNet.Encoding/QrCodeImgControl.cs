// Stands in for the QrCode.Net library (assembly Gma.QrCodeNet.Encoding, not on the package
// registry): only the QR image control the designers' views use. The QRCoder package encodes Text;
// the control shows the modules as a black-on-white bitmap, one pixel per module, scaled up
// without smoothing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QRCoder;

namespace Gma.QrCodeNet.Encoding.Windows.WPF
{
    public class QrCodeImgControl : Image
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(QrCodeImgControl),
            new PropertyMetadata(string.Empty, (d, _) => ((QrCodeImgControl)d).RefreshImage()));

        public QrCodeImgControl()
        {
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Draws the QR code of Text (with its quiet zone); empty text shows nothing.
        /// </summary>
        public void RefreshImage()
        {
            if (string.IsNullOrEmpty(Text))
            {
                Source = null;
                return;
            }
            using var generator = new QRCodeGenerator();
            using var data = generator.CreateQrCode(Text, QRCodeGenerator.ECCLevel.M);
            var size = data.ModuleMatrix.Count;
            var pixels = new byte[size * size];
            for (var y = 0; y < size; y++)
                for (var x = 0; x < size; x++)
                    pixels[y * size + x] = data.ModuleMatrix[y][x] ? (byte)0 : (byte)255;
            var bitmap = BitmapSource.Create(size, size, 96, 96, PixelFormats.Gray8, null, pixels, size);
            bitmap.Freeze();
            Source = bitmap;
        }
    }
}
