using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the start screen's unlock button; its element is the DataContext.
    /// </summary>
    public partial class UnlockButtonElementControl : UserControl
    {
        public UnlockButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
