using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the area of the final photo or video, with the template canvas over it when shown; its element is the DataContext.
    /// </summary>
    public partial class SharingFinalPhotoVideoElementControl : UserControl
    {
        public SharingFinalPhotoVideoElementControl()
        {
            InitializeComponent();
        }
    }
}
