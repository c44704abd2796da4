using System.Windows.Controls;

namespace dslrBooth.Core.Controls.ScreenEditor
{
    /// <summary>
    /// Screen designer view of the dark layer behind the scan-to-pay card; its element is the DataContext.
    /// </summary>
    public partial class ScanToPayOpaqueLayerElementControl : UserControl
    {
        public ScanToPayOpaqueLayerElementControl()
        {
            InitializeComponent();
        }
    }
}
