using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the live-view area, with the template canvas over it when shown during live view; its element is the DataContext.
    /// </summary>
    public partial class StartLiveViewElementControl : UserControl
    {
        public StartLiveViewElementControl()
        {
            InitializeComponent();
        }
    }
}
