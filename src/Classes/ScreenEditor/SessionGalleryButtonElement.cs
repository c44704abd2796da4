/*
 * A screen-designer rectangle element whose visual is a SessionGalleryButtonElementControl, built
 * on first use and bound to the element itself. The constructor sets its size and colours and
 * hides most styling editors. Load lets the base class read the XML, then puts back fixed stroke
 * thickness, shadow, aspect and rotation values, so a saved template cannot change them. Copying
 * to clipboard and the rotation editor are turned off.
 */
using System.Windows;
using System.Xml;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using Helpers.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SessionGalleryButtonElement : RectangleElement
    {
        #region fields

        private FrameworkElement _control;

        #endregion

        #region properties 

        public override bool IsCopyToClipboardAllowed => false;
        /// <summary>
        /// Major visual element for this object. Rendered in the screen designer for this element
        /// </summary>
        public override FrameworkElement Control
        {
            get
            {
                // The control is built on first read with this element as both DataContext and
                // Tag, then cached. Assigning through the setter replaces the cache, and assigning
                // null makes the next read build a new control.
                if (_control == null)
                {
                    _control = new SessionGalleryButtonElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int MinWidth => 130;

        public override int MinHeight => 130;

        #endregion


        public SessionGalleryButtonElement()
        {
            Name = Settings.Instance.TextPhotos;
            NodeName = NodeNameForSharingPhotos;
            Width = 200;
            Height = 200;
            BackgroundColor = "#FFFFFFFF";
            Color = "#F0F0F0";
            Thickness = 5;
            KeepAspect = true;
            FrameSupport = false;
            IsEyeDropperSupported = true;
            IsDeletable = false;
            IsFillVisible = false;
            IsStrokeWidthVisible = false;
            IsStrokeColorVisible = false;
            IsShadowEditorVisible = false;
            ShadowEnabled = false;
            IsKeepAspectVisible = false;
        }

        #region screen template methods


        /// <summary>
        /// loads an element from xml (screen templates)
        /// </summary>
        /// <param name="node">XmlNode to load element from</param>
        public override void Load(XmlNode node)
        {
            base.Load(node);

            // These assignments run after base.Load, so they override whatever the XML node held.
            // For example, a stored Rotation of 45 comes back as 0.
            Thickness = 5;
            ShadowEnabled = false;
            KeepAspect = true;
            Rotation = 0;
        }

        #endregion

        public override bool IsRotationVisible => false;
    }
}
