using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Start-screen button that unlocks the booth; the screen template keeps it above all other
    /// elements.
    /// </summary>
    public class UnlockButtonElement : StartSessionButtonElement
    {
        private FrameworkElement _control;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new UnlockButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public UnlockButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Unlock_button;
            NodeName = NodeNameForUnlockButton;
        }
    }
}
