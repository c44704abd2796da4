/*
 * A QR code rectangle element for the sharing screen, shown in the designer through a
 * SharingQRCodeElementControl that is built once and cached. The constructor starts it at 220 by
 * 280, the same as its minimum size, with a black stroke of thickness 1, a kept aspect ratio and
 * eyedropper support. Unlike the other fixed sharing elements it is deletable, and copying to
 * clipboard is disabled.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingQRCodeElement : RectangleElement
    {
        #region fields & properties

        private FrameworkElement _control;

        public override bool IsCopyToClipboardAllowed => false;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new SharingQRCodeElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int MinWidth => 220;

        public override int MinHeight => 280;

        #endregion


        public SharingQRCodeElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_QR_code;
            NodeName = NodeNameForSharingQRCode;
            Width = 220;
            Height = 280;
            BackgroundColor = "#FFFFFFFF";
            Color = "Black";
            Thickness = 1;
            KeepAspect = true;
            FrameSupport = false;
            IsEyeDropperSupported = true;
            IsDeletable = true;
        }
    }
}
