using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the button that shows the QR code; its element is the DataContext.
    /// </summary>
    public partial class SharingScanQRButtonElementControl : UserControl
    {
        public SharingScanQRButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
