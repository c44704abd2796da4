using System.Windows.Controls;

namespace dslrBooth.Core.Template
{
    public partial class QrCodeElementEditControl : UserControl
    {
        /// <summary>
        /// Builds the QR edit panel; its markup is an empty grid.
        /// </summary>
        public QrCodeElementEditControl()
        {
            this.InitializeComponent();
        }


    }
}
