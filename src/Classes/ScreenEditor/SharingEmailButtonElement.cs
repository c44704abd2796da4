/*
 * The e-mail button on the sharing screen. As a SharingButtonElement it inherits the Params-backed
 * font settings and the reset logic. It adds only a designer control that is built once and
 * cached, plus a localized name and node name.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingEmailButtonElement : SharingButtonElement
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
                    _control = new SharingEmailButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public SharingEmailButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Email;
            NodeName = NodeNameForSharingEmailButton;
        }
    }
}
