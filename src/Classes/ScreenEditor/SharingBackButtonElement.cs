/*
 * A start-session-style button element for a back action on the sharing screen. Its designer
 * visual is a SharingBackButtonElementControl, created on first access and then cached. It has a
 * 40 by 40 minimum size, and the constructor gives it a localized name and its own node name.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingBackButtonElement : StartSessionButtonElement
    {
        #region properties 

        public override int MinWidth => 40;

        public override int MinHeight => 40;

        #endregion

        #region fields

        private FrameworkElement _control;

        #endregion

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new SharingBackButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public SharingBackButtonElement()
        {
            Name = SettingsText.Instance.DefaultTextBackButtonOnSurvey;
            NodeName = NodeNameForSharingBackButton;
        }
    }
}
