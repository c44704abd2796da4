/*
 * Models a rectangle element of a template, keeping its stroke colour and stroke width as strings
 * in the shared Params dictionary beside the inherited fill colour. Each persisted setter first
 * records the old value for undo, then writes Params, raises change notification and calls
 * InvalidatePreviewIfIsIndesign. The display and edit controls are created on first use and bound
 * to the element itself. LoadFromLayer fills the element from an LBLayer through ARGB conversion
 * and then calls ReInit, while ConvertToLBLayer writes the same values back as RGB.
 */
using System;
using System.Globalization;
using System.Windows;

using Helpers.Classes;
using Helpers.Classes.EventPreferences;
using MonitoredUndo;
using System.Linq.Expressions;
using System.Windows.Media;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Template
{
    public class RectangleElement : BaseElement
    {
        #region Protected Members

        private FrameworkElement _control;
        private FrameworkElement _editControl;

        private bool _isFillVisible;
        private bool _isStrokeColorVisible;
        private bool _isStrokeWidthVisible;
        private bool _isShadowEditorVisible;

        #endregion Protected Members

        #region Public Properties

        public override bool IsCopyToClipboardAllowed => true;

        public override FrameworkElement Control
        {
            get
            {
                // Built once and reused; Tag points back at the element so code holding only the
                // control can reach its model.
                if (_control == null)
                {
                    _control = new RectangleElementControl();
                    _control.DataContext = this;
                    _control.Tag = this;
                }

                return _control;
            }
            set => _control = value;
        }

        public override FrameworkElement EditControl
        {
            get
            {
                // The edit panel is built only in design mode; otherwise this returns whatever was
                // last assigned, which may be null.
                if (IsIndesign && _editControl == null)
                {
                    _editControl = new RectangleElementEditControl();
                    _editControl.DataContext = this;
                }

                return _editControl;
            }
            set => _editControl = value;
        }

        public string Color
        {
            get => ReturnHexColorValue("Color");
            set
            {
                // Must run before Params is overwritten, because SaveUndoData reads the current
                // property value as the old value.
                SaveUndoData(x => x.Color, value);
                // Stored in hex form, so a named colour such as the constructor's "Black" is kept
                // as its hex string.
                Params["Color"] = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged("Color");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public bool IsFillVisible
        {
            get { return _isFillVisible; }
            set
            {
                _isFillVisible = value;
                NotifyPropertyChanged("IsFillVisible");
            }
        }

        public bool IsStrokeColorVisible
        {
            get { return _isStrokeColorVisible; }
            set
            {
                _isStrokeColorVisible = value;
                NotifyPropertyChanged("IsStrokeColorVisible");
            }
        }

        public bool IsStrokeWidthVisible
        {
            get { return _isStrokeWidthVisible; }
            set
            {
                _isStrokeWidthVisible = value;
                NotifyPropertyChanged("IsStrokeWidthVisible");
            }
        }

        public bool IsShadowEditorVisible
        {
            get { return _isShadowEditorVisible; }
            set
            {
                _isShadowEditorVisible = value;
                NotifyPropertyChanged("IsShadowEditorVisible");
            }
        }

        public virtual int Thickness
        {
            get => GetInt("Thickness");
            set
            {
                SaveUndoData(x => x.Thickness, value);
                // Invariant culture keeps the stored digits free of locale-specific formatting.
                Params["Thickness"] = value.ToString(CultureInfo.InvariantCulture);
                NotifyPropertyChanged("Thickness");
                InvalidatePreviewIfIsIndesign();
            }
        }

        /// <summary>
        /// Fixed upper bound of 100; virtual so derived elements can report a different limit.
        /// </summary>
        public virtual int MaxThickness => 100;

        public override bool KeepAspect
        {
            // Matches the "True" text that bool.ToString() writes in the setter; any other stored
            // text reads as false.
            get => Params["KeepAspect"] == "True";
            set
            {
                SaveUndoData(x => x.KeepAspect, value);
                KeepExternalAspectRatio = value;
                // Aspect is height over width as a double, e.g. 150 high by 300 wide gives 0.5.
                if (KeepExternalAspectRatio)
                    Aspect = (double)Height / Width;

                Params["KeepAspect"] = value.ToString();
                NotifyPropertyChanged("KeepAspect");
                // Stretch and Height are raised too so their bindings re-read them after the lock
                // changes.
                NotifyPropertyChanged("Stretch");
                NotifyPropertyChanged("Height");
                InvalidatePreviewIfIsIndesign();
            }
        }

        /// <summary>
        /// Restores the aspect lock from the stored KeepAspect flag without writing Params or
        /// recording undo.
        /// </summary>
        public override void ReInit()
        {
            KeepExternalAspectRatio = KeepAspect;
            if (KeepExternalAspectRatio)
                Aspect = (double)Height / Width;
        }

        public bool FrameSupport { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// If Parent is still null here, SaveUndoData returns at once, so these defaults add no
        /// undo steps.
        /// </summary>
        public RectangleElement()
        {
            //Init
            Name = TemplateEditorText.Instance.TemplateEditorAddButton_Rectangle;
            NodeName = NodeNameForRectangle;
            Width = 200;
            Height = 200;
            BackgroundColor = "#FFFFFFFF";

            // Default colors
            Color = "Black";

            // Default Thickness
            Thickness = 10;

            // Assigned through the setter so Params gets a "KeepAspect" entry for the getter to
            // read.
            KeepAspect = false;
            FrameSupport = true;

            IsEyeDropperSupported = true;
            IsFillVisible = true;
            IsStrokeColorVisible = true;
            IsStrokeWidthVisible = true;
            IsShadowEditorVisible = true;
            IsKeepAspectVisible = true;
        }

        #endregion Constructors

        #region Undo/Redo

        /// <summary>
        /// Call this method each time before data needs to be saved.
        /// </summary>
        /// <param name="propertyRefExpr"> The fieldname of this entity to save data for. </param>
        public void SaveUndoData(Expression<Func<RectangleElement, object>> propertyRefExpr, object newval)
        {
            // Nothing is recorded for an element with no parent, or when the parent turns undo
            // off.
            if (Parent == null) return;
            if (Parent.IsUndoServiceRequired)
            {
                // The name comes from the lambda body, e.g. x => x.Thickness yields "Thickness",
                // whose current value is then read by reflection.
                var name = GetPropertyNameCore(propertyRefExpr.Body);
                object val = this.GetType().GetProperty(name).GetValue(this, null);
                DefaultChangeFactory.Current.OnChanging(this, name, val, newval);
            }
        }

        #endregion Undo/Redo

        public override void LoadFromLayer(LBLayer layer)
        {
            base.LoadFromLayer(layer);
            // These go through the setters, so they may be recorded as undo steps when the parent
            // requires it.
            this.Thickness = layer.StrokeWidth;
            this.Color = LBEventPreferences.ConvertRGBColorToARGB(layer.StrokeColor);
            this.BackgroundColor = LBEventPreferences.ConvertRGBColorToARGB(layer.FillColor);
            // Runs last so the aspect lock is rebuilt from the element's state after loading.
            this.ReInit();
        }

        public override LBLayer ConvertToLBLayer()
        {
            var lbLayer = base.ConvertToLBLayer();
            // Colours are normalised to hex before conversion to the layer's RGB form.
            lbLayer.FillColor = LBEventPreferences.ConvertARGBColorToRGB(ColorStrings.ConverToHex(this.BackgroundColor));
            lbLayer.StrokeColor = LBEventPreferences.ConvertARGBColorToRGB(ColorStrings.ConverToHex(this.Color));
            lbLayer.StrokeWidth = this.Thickness;
            return lbLayer;
        }
    }
}
