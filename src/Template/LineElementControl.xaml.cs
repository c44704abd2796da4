namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for LineElementControl.xaml
    /// </summary>
    public partial class LineElementControl
    {
        /// <summary>
        /// Its XAML declares no child content.
        /// </summary>
        public LineElementControl()
        {
            InitializeComponent();
        }
    }
}
