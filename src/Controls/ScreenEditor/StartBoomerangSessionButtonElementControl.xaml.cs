using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the button that starts a slow-motion or 360 session; its element is the DataContext.
    /// </summary>
    public partial class StartBoomerangSessionButtonElementControl : UserControl
    {
        public StartBoomerangSessionButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
