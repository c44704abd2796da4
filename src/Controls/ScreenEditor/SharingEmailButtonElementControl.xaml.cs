using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the email sharing button; its element is the DataContext.
    /// </summary>
    public partial class SharingEmailButtonElementControl : UserControl
    {
        public SharingEmailButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
