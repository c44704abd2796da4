using System.Windows;
using System.Windows.Controls;
using dslrBooth.Core.Template;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for RectangleElementControl.xaml
    /// </summary>
    public partial class RectangleElementControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Display panel for a rectangle element: its fill, stroke colour and stroke width.
        /// </summary>
        public RectangleElementControl()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
