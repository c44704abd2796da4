using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Dark see-through layer that dims the screen behind the scan-to-pay card. It is made anew
    /// for each screen, so the screen template never saves it.
    /// </summary>
    public class ScanToPayOpaqueLayerElement : RectangleElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new ScanToPayOpaqueLayerElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public ScanToPayOpaqueLayerElement()
        {
            NodeName = "ScanToPayOpaqueLayer";
            BackgroundColor = "#B3000000";
            Thickness = 0;
            FrameSupport = false;
            IsDeletable = false;
        }
    }
}
