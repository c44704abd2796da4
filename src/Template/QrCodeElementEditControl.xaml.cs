using System.Windows.Controls;

namespace dslrBooth.Core.Template
{
    public partial class QrCodeElementEditControl : UserControl
    {
        /// <summary>
        /// Builds the QR edit panel, where the user enters the element's Url.
        /// </summary>
        public QrCodeElementEditControl()
        {
            this.InitializeComponent();
        }


    }
}
