using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the button that starts a video session; its element is the DataContext.
    /// </summary>
    public partial class StartVideoSessionButtonElementControl : UserControl
    {
        public StartVideoSessionButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
