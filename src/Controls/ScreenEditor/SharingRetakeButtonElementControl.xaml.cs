using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the retake button; its element is the DataContext.
    /// </summary>
    public partial class SharingRetakeButtonElementControl : UserControl
    {
        public SharingRetakeButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
