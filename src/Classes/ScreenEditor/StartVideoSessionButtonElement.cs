/*
 * Start button for video sessions, built on the styling of StartSessionButtonElement. Its label
 * lives in the global Settings.Instance.TextVideo rather than in CustomText. Its theme layer is
 * the button named "Video", and it uses the built-in white video icon while the default style is
 * on.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Button that starts a video session; its label is the global video text.
    /// </summary>
    public class StartVideoSessionButtonElement : StartSessionButtonElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new StartVideoSessionButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public StartVideoSessionButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Start_Video_Session_Button;
            NodeName = NodeNameForStartVideoSessionButton;
        }

        /// <summary>
        /// Writing the label updates both the global setting and CustomText.
        /// </summary>
        public override string LabelText
        {
            // Reading ignores CustomText. So the base LoadFromLayer, which sets only CustomText,
            // leaves the shown label at the global value.
            get => Settings.Instance.TextVideo;
            set
            {
                Settings.Instance.TextVideo = value;
                CustomText = value;
                NotifyPropertyChanged("LabelText");
            }
        }

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Name = "Video";
            layer.Type = "Button";
            // The built-in icon name goes into the layer. StartSessionButtonElement.LoadFromLayer
            // reads a path that is no local image file back as the default style.
            if (IsDefaultStyleEnabled)
            {
                layer.ImagePath = "Video_white";
            }
            return layer;
        }
    }
}
