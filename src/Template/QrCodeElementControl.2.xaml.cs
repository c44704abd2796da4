using System.Windows.Controls;

namespace dslrBooth.Core.Template
{
    public partial class QrCodeElementControl : UserControl
    {
        /// <summary>
        /// Builds the QR panel from its markup, which holds the QR image control.
        /// </summary>
        public QrCodeElementControl()
        {
            this.InitializeComponent();
        }
    }
}
