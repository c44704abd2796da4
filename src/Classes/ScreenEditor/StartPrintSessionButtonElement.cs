/*
 * A start-session button for photo sessions whose label text is stored in the shared Settings
 * instance as TextPrintOnly. ConvertToLBLayer exports it as a button layer named with
 * NodeNameForPhoto. Setting LabelText updates Settings and CustomText together, so the exported
 * text matches the label that was last entered.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class StartPrintSessionButtonElement : StartSessionButtonElement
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
                    _control = new StartPrintSessionButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public StartPrintSessionButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Start_Photo_Session_Button;
            NodeName = NodeNameForStartPrintSessionButton;
        }

        #region properties 

        public override string LabelText
        {
            get => Settings.Instance.TextPrintOnly;
            set
            {
                // The getter reads Settings back, so the displayed label follows TextPrintOnly.
                // CustomText keeps the copy that ConvertToLBLayer writes into the layer.
                Settings.Instance.TextPrintOnly = value;
                CustomText = value;
                NotifyPropertyChanged("LabelText");
            }
        }

        #endregion

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Name = NodeNameForPhoto;
            layer.Text = CustomText;
            layer.Type = "Button";
            // The layer's font colour is the element's BackgroundColor, converted from ARGB to RGB
            // form.
            layer.FontColor = LBEventPreferences.ConvertARGBColorToRGB(BackgroundColor);
            layer.FontStyle = FontFamily;
            layer.FontSize = FontSize;
            // A built-in image name replaces ImagePath only when the default style is on. A custom
            // style keeps the base conversion's value.
            if (IsDefaultStyleEnabled)
            {
                layer.ImagePath = "Photo_white";
            }
            return layer;
        }
    }
}
