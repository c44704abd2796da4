using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the sharing screen's back button; its element is the DataContext.
    /// </summary>
    public partial class SharingBackButtonElementControl : UserControl
    {
        public SharingBackButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
