/*
 * The view of a QR element, which asks its qrcode child to regenerate the image each time that
 * child raises Loaded.
 */
namespace dslrBooth.Core.Template
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for QrCodeElementControl.xaml
    /// </summary>
    public partial class QrCodeElementControl : UserControl
    {
        public QrCodeElementControl()
        {
            InitializeComponent();
        }

        private void qrcode_Loaded(object sender, RoutedEventArgs e)
        {
            qrcode.RefreshImage();
        }
    }
}
