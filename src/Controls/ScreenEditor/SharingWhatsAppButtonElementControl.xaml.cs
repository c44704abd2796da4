using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the WhatsApp sharing button; its element is the DataContext.
    /// </summary>
    public partial class SharingWhatsAppButtonElementControl : UserControl
    {
        public SharingWhatsAppButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
