using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// The screen's background picture; the screen template keeps it below all other elements.
    /// A theme holds it as the image layer named "background".
    /// </summary>
    public class BackgroundImageElement : ImageElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new BackgroundImageElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public BackgroundImageElement()
        {
            NodeName = NodeNameForBackgroundImage;
        }

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Name = "background";
            layer.Type = NodeNameForImage;
            return layer;
        }
    }
}
