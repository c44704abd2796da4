using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the sharing screen's done button; its element is the DataContext.
    /// </summary>
    public partial class SharingDoneButtonElementControl : UserControl
    {
        public SharingDoneButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
