/*
 * A start-session-style button element for the done action on the sharing screen. Its designer
 * visual is a SharingDoneButtonElementControl, built on first access and then cached. It has a
 * localized default name, its own node name, and a 260 by 80 default size that replaces the
 * inherited one.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingDoneButtonElement : StartSessionButtonElement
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
                    _control = new SharingDoneButtonElementControl() { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public SharingDoneButtonElement()
        {
            Name = SettingsText.Instance.DefaultTextDone;
            NodeName = NodeNameForSharingDoneButton;
        }

        #region properties 

        public override int DefaultWidth => 260;

        public override int DefaultHeight => 80;

        #endregion

    }
}
