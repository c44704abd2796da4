/*
 * The scan-QR button on the sharing screen, built on SharingButtonElement with a cached designer
 * control. Its name reuses the same QR code label that SharingQRCodeElement uses, while its node
 * name is its own, so the two elements can be told apart only by node name.
 */
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingScanQRButtonElement : SharingButtonElement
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
                    _control = new SharingScanQRButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public SharingScanQRButtonElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_QR_code;
            NodeName = NodeNameForSharingScanQRButton;
        }
    }
}
