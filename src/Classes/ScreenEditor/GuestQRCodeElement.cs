using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Area of the QR code through which guests control the booth; the screen template keeps it
    /// on top and leaves it out of themes while guest control is off.
    /// </summary>
    public class GuestQRCodeElement : RectangleElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new GuestQRCodeElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int MinWidth => 200;

        public override int MinHeight => 200;

        public GuestQRCodeElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Guest_QR_code;
            NodeName = NodeNameForGuestQRCode;
            Width = 200;
            Height = 200;
            Thickness = 0;
            KeepAspect = true;
            FrameSupport = false;
        }
    }
}
