using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the sharing screen's QR code area; its element is the DataContext.
    /// </summary>
    public partial class SharingQRCodeElementControl : UserControl
    {
        public SharingQRCodeElementControl()
        {
            InitializeComponent();
        }
    }
}
