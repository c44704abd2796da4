using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the originals area: the numbered photo placeholders in a grid; its element is the DataContext.
    /// </summary>
    public partial class SharingOriginalsElementControl : UserControl
    {
        public SharingOriginalsElementControl()
        {
            InitializeComponent();
        }
    }
}
