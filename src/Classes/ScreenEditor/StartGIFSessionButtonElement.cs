/*
 * A start-session button whose label text is stored in the shared Settings instance as TextGIF.
 * ConvertToLBLayer exports it as a button layer. Setting LabelText updates Settings and CustomText
 * together, so the text exported by ConvertToLBLayer matches the label that was last entered.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class StartGIFSessionButtonElement : StartSessionButtonElement
    {
        #region fields

        private FrameworkElement _control;

        #endregion

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new StartGIFSessionButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public StartGIFSessionButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Start_GIF_Session_Button;
            NodeName = NodeNameForStartGIFSessionButton;
        }

        #region properties 

        public override string LabelText
        {
            get => Settings.Instance.TextGIF;
            set
            {
                // The getter reads Settings back, so the displayed label follows TextGIF.
                // CustomText holds the copy that the layer export uses.
                Settings.Instance.TextGIF = value;
                CustomText = value;
                NotifyPropertyChanged("LabelText");
            }
        }

        #endregion

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Name = "GIF";
            layer.Text = CustomText;
            layer.Type = "Button";
            layer.FontStyle = FontFamily;
            layer.FontSize = FontSize;
            // The font colour is taken from BackgroundColor, converted from ARGB to RGB, not from
            // a separate text colour.
            layer.FontColor = LBEventPreferences.ConvertARGBColorToRGB(BackgroundColor);
            // Only with the default style does the layer get a built-in image name. Otherwise the
            // base conversion's ImagePath is left as it is.
            if (IsDefaultStyleEnabled)
            {
                layer.ImagePath = "GIF_white";
            }
            return layer;
        }
    }
}
