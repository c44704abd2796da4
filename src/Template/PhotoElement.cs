/*
 * A photo placeholder element built on ImageElement. Its stretch is fixed at UniformToFill,
 * copying to the clipboard is not allowed, and its aspect-ratio lock is stored as text in Params.
 * The KeepAspect setter records undo, mirrors the value into KeepExternalAspectRatio and, when
 * locked, recomputes Aspect from the current Height over Width. ReInit repeats that from the
 * stored value. New instances default to a 450×300 slot for photo number 1 with the aspect locked.
 */
using System.Windows;
using System.Windows.Controls;

namespace dslrBooth.Core.Template
{
    using System.Linq.Expressions;

    public class PhotoElement
        : ImageElement
    {
        public override bool IsCopyToClipboardAllowed
        {
            get { return false; }
        }

        private FrameworkElement _editControl;

        public override FrameworkElement EditControl
        {
            get
            {
                // The edit panel is built once and only in design mode. Outside it, this returns
                // whatever was assigned, possibly null.
                if (this.IsIndesign)
                {
                    if (_editControl == null)
                    {
                        _editControl = new PhotoElementEditControl();
                        _editControl.DataContext = this;
                    }
                }

                return _editControl;
            }
            set
            {
                _editControl = value;
            }
        }

        public override bool KeepAspect
        {
            get
            {
                // A missing key means the aspect is locked.
                if (!Params.ContainsKey("KeepAspect"))
                    return true;
                // bool.ToString with the invariant culture writes "True" or "False", so only an
                // exact "True" reads as locked.
                return Params["KeepAspect"] == "True";
            }
            set
            {
                SaveUndoData(x => x.KeepAspect, value);
                this.KeepExternalAspectRatio = value;
                if (KeepExternalAspectRatio)
                {
                    // Aspect is Height over Width, e.g. 300 / 450 ≈ 0.667. A zero Width gives
                    // Infinity or NaN in double division, not an exception.
                    Aspect = (double)Height / Width;
                }
                Params["KeepAspect"] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                NotifyPropertyChanged("KeepAspect");
                NotifyPropertyChanged("Stretch");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public override string Stretch
        {
            get
            {
                return "UniformToFill";
            }
        }

        public override void ReInit()
        {
            KeepExternalAspectRatio = KeepAspect;
            if (KeepExternalAspectRatio)
            {
                Aspect = (double)Height / Width;
            }
        }

        public PhotoElement()
            : base()
        {
            // Because KeepAspect is set before the size, the Aspect it computes is overwritten by
            // the explicit value below.
            KeepAspect = true;
            this.Name = dslrBooth.Localization.Classes.TemplateEditorText.Instance.TemplateEditorAddLabel_Photo;
            this.NodeName = BaseElement.NodeNameForPhoto;
            // Height over width of the size set below.
            this.Aspect = 300.0 / 450;
            this.Width = 450;
            this.Height = 300;
            this.PhotoNumber = 1;
            this.Thickness = 0;
            this.IsEyeDropperSupported = true;
            this.IsDeletable = true;
        }
    }
}
