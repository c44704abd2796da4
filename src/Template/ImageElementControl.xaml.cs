/*
 * Shows an ImageElement and narrows mouse hit testing to the displayed image when the base canvas
 * has no background.
 */
using System.Windows.Media;
using dslrBooth.Core.Controls;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for ImageElementControl.xaml
    /// </summary>
    public partial class ImageElementControl
    {
        public ImageElementControl()
        {
            InitializeComponent();
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Without a background, only the image's own hit area registers; with one, any point
            // counts as a hit on the whole control.
            if (this.baseCanvas.Background == null)
                return this.DisplayImage.HitTest(hitTestParameters);
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
    }
}
