using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the guest-control QR code area: a sample QR code; its element is the DataContext.
    /// </summary>
    public partial class GuestQRCodeElementControl : UserControl
    {
        public GuestQRCodeElementControl()
        {
            InitializeComponent();
        }
    }
}
