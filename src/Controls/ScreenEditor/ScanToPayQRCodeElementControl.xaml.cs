using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the scan-to-pay card: a sample QR code over the caption; its element is the DataContext.
    /// </summary>
    public partial class ScanToPayQRCodeElementControl : UserControl
    {
        public ScanToPayQRCodeElementControl()
        {
            InitializeComponent();
        }
    }
}
