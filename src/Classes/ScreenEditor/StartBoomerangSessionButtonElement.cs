/*
 * A start-session button whose label text is stored in the shared Settings instance rather than on
 * the element. ConvertToLBLayer exports it as a button layer. Setting LabelText updates Settings
 * and CustomText together, so the exported layer text matches the label that was last entered.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class StartBoomerangSessionButtonElement : StartSessionButtonElement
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
                    _control = new StartBoomerangSessionButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public StartBoomerangSessionButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Start_360_Slow_mo_Session_Button;
            NodeName = NodeNameForStartBoomerangSessionButton;
        }

        #region properties 

        public override string LabelText
        {
            get => Settings.Instance.TextSlowMoOr360;
            set
            {
                // The getter reads Settings back, so the label stays tied to TextSlowMoOr360.
                // CustomText holds the copy that ConvertToLBLayer writes into the layer.
                Settings.Instance.TextSlowMoOr360 = value;
                CustomText = value;
                NotifyPropertyChanged("LabelText");
            }
        }

        #endregion

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Name = "Boomerang";
            layer.Text = CustomText;
            layer.Type = "Button";
            // The layer's font colour comes from the element's BackgroundColor, converted from
            // ARGB to RGB form.
            layer.FontColor = LBEventPreferences.ConvertARGBColorToRGB(BackgroundColor);
            layer.FontStyle = FontFamily;
            layer.FontSize = FontSize;
            // A built-in image name is set only when the default style is on. Otherwise the
            // ImagePath from the base conversion is kept.
            if (IsDefaultStyleEnabled)
            {
                layer.ImagePath = "Boomerang_white";
            }
            return layer;
        }
    }
}
