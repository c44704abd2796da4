using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the print sharing button; its element is the DataContext.
    /// </summary>
    public partial class SharingPrintButtonElementControl : UserControl
    {
        public SharingPrintButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
