using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the SMS sharing button; its element is the DataContext.
    /// </summary>
    public partial class SharingSMSButtonElementControl : UserControl
    {
        public SharingSMSButtonElementControl()
        {
            InitializeComponent();
        }
    }
}
