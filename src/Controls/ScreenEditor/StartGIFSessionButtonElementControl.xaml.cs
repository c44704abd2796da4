using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the button that starts a GIF session; its element is the DataContext.
    /// </summary>
    public partial class StartGIFSessionButtonElementControl : UserControl
    {
        public StartGIFSessionButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
