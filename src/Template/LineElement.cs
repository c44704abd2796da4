/*
 * Defines a line element as a rectangle element with its own view, default size and layer type.
 * Its aspect handling mirrors ImageElement: the stored KeepAspect flag drives the external aspect
 * lock, and ReInit restores the lock after loading.
 */
using System.Linq.Expressions;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Template
{
    public class LineElement : RectangleElement
    {
        private System.Windows.FrameworkElement _control;

        public override bool IsCopyToClipboardAllowed => true;

        /// <summary>
        /// The view is created once on first access and bound to this element, which is also stored
        /// in its Tag.
        /// </summary>
        public override System.Windows.FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new LineElementControl();

                    _control.DataContext = this;
                    _control.Tag = this;
                }
                return _control;
            }
            set => _control = value;
        }

        public override bool KeepAspect
        {
            // Only the exact text "True" counts as locked.
            get => Params["KeepAspect"] == "True";
            set
            {
                // Set the Undo value.
                SaveUndoData(x => x.KeepAspect, value);

                // We must match Height and Width with what the user sees at UI
                KeepExternalAspectRatio = value;
                if (KeepExternalAspectRatio)
                {
                    Aspect = (double)Height / Width;
                }

                Params["KeepAspect"] = value.ToString();
                NotifyPropertyChanged("KeepAspect");
                NotifyPropertyChanged("Stretch");
                // Height is notified as well, so bindings that depend on the line's height are
                // refreshed when the lock changes.
                NotifyPropertyChanged("Height");
                InvalidatePreviewIfIsIndesign();
            }
        }

        /// <summary>
        /// Unlike ImageElement.ReInit, this only restores the aspect lock and leaves click
        /// behaviour alone.
        /// </summary>
        public override void ReInit()
        {
            KeepExternalAspectRatio = KeepAspect;
            if (KeepExternalAspectRatio)
            {
                Aspect = (double)Height / Width;
            }
        }

        public LineElement()
        {
            Name = Localization.Classes.TemplateEditorText.Instance.TemplateEditorAddButton_Line;
            NodeName = NodeNameForLine;
            Width = 400;
            Height = 30;
            Color = "Black";
            // The 20 thickness on a 30-high line leaves the stroke inside the element's box.
            Thickness = 20;
            KeepAspect = false;
            FrameSupport = false;
            IsEyeDropperSupported = true;
            IsDeletable = true;
        }

        public override LBLayer ConvertToLBLayer()
        {
            LBLayer layer = base.ConvertToLBLayer();
            // The type is overwritten after the base conversion so the layer is saved as a line
            // rather than as a rectangle.
            layer.Type = NodeNameForLine;
            return layer;
        }
    }
}
