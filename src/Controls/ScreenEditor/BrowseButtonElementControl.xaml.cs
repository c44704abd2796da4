using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the start screen's browse button; its element is the DataContext.
    /// </summary>
    public partial class BrowseButtonElementControl : UserControl
    {
        public BrowseButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
