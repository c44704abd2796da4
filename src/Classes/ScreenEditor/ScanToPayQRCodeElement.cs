using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Card with the QR code guests scan to pay, over its caption. BackgroundColor fills the card
    /// and FontColor, FontFamily and FontSize style the caption; like the position they are kept
    /// in Params, so the saved XML of the element restores them.
    /// </summary>
    public class ScanToPayQRCodeElement : RectangleElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new ScanToPayQRCodeElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int DefaultWidth => 300;

        public override int DefaultHeight => 380;

        public ScanToPayQRCodeElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Scan_to_pay;
            NodeName = NodeNameForScanToPayQRCode;
            Width = DefaultWidth;
            Height = DefaultHeight;
            Thickness = 0;
            KeepAspect = true;
            FrameSupport = false;
            BackgroundColor = "#131313";
            FontColor = "White";
            SetDefaultFontProperties();
        }

        public string FontColor
        {
            get => ReturnHexColorValue("FontColor");
            set => SetParam("FontColor", ColorStrings.ConverToHex(value));
        }

        public string FontFamily
        {
            get => Params["FontFamily"];
            set => SetParam("FontFamily", ReplaceUnavailableFontIfNecessary(value));
        }

        public string FontSize
        {
            get => Params["FontSize"];
            set => SetParam("FontSize", value);
        }

        public void SetDefaultFontProperties()
        {
            FontFamily = "Segoe UI";
            FontSize = "28";
        }

        private void SetParam(string key, string value)
        {
            Params[key] = value;
            NotifyPropertyChanged(key);
            InvalidatePreviewIfIsIndesign();
        }
    }
}
