using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the background picture; its element is the DataContext.
    /// </summary>
    public partial class BackgroundImageElementControl : UserControl
    {
        public BackgroundImageElementControl()
        {
            InitializeComponent();
        }
    }
}
