/*
 * Browse button of the screen designer. It takes the label, font and default-style handling from
 * StartSessionButtonElement and adds only its own control, name and node name, plus the theme
 * layer's fixed name and type.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Start-screen button that opens the browsing of taken photos; a theme holds it as the
    /// button layer named "browse".
    /// </summary>
    public class BrowseButtonElement : StartSessionButtonElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                // The control is built on the first read and then reused. Setting null makes the
                // next read build a new one.
                if (_control == null)
                {
                    _control = new BrowseButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public BrowseButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Browse_button;
            NodeName = NodeNameForBrowseButton;
        }

        public override LBLayer ConvertToLBLayer()
        {
            // The base fills in the text, font colour and font, and these lines mark the layer as
            // the "browse" button.
            var layer = base.ConvertToLBLayer();
            layer.Name = "browse";
            layer.Type = "Button";
            return layer;
        }
    }
}
