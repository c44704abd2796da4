using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the gallery button: a framed tile with its name; its element is the DataContext.
    /// </summary>
    public partial class SessionGalleryButtonElementControl : UserControl
    {
        public SessionGalleryButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
