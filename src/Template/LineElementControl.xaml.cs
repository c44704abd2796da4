namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for LineElementControl.xaml
    /// </summary>
    public partial class LineElementControl
    {
        /// <summary>
        /// Draws the line as a rectangle filled with the element's Color.
        /// </summary>
        public LineElementControl()
        {
            InitializeComponent();
        }
    }
}
