/*
 * A QR code element that keeps its text, size and upload flag in Params. Control is built lazily,
 * and the Url setter pushes the text straight into that view's qrcode child as well as storing it.
 * ReInit only re-raises the Url notification. Width and Height are first clamped to the room left
 * in the parent from Left and Top, then raised to at least MinSize, so the minimum wins. The Url,
 * size and UseUploadUrl setters call this class's SaveUndoData before Params changes, so the old
 * value is read by reflection.
 */
namespace dslrBooth.Core.Template
{
    using System;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Windows;

    public class QrCodeElement
        : BaseElement
    {
        /// <summary>
        /// The smallest allowed side, which is also the starting width and height.
        /// </summary>
        const int MinSize = 200;

        private FrameworkElement _control;
        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new QrCodeElementControl();
                    _control.DataContext = this;
                    // Tag also points back at the element, alongside DataContext.
                    _control.Tag = this;
                }

                return _control;
            }
            set
            {
                _control = value;
            }
        }

        private FrameworkElement _editControl;

        public override FrameworkElement EditControl
        {
            get
            {
                // Built once in design mode; outside it, only an assigned panel is returned.
                if (IsIndesign && _editControl == null)
                {
                    _editControl = new QrCodeElementEditControl();
                    _editControl.DataContext = this;
                }

                return _editControl;
            }
            set
            {
                _editControl = value;
            }
        }

        public string Url
        {
            get
            {
                // A missing key yields an empty string.
                if (Params.ContainsKey("Url"))
                    return Params["Url"];
                return "";
            }
            set
            {
                SaveUndoData(x => x.Url, value);
                // Reading Control builds the view if needed, so the null check only matters when
                // Control was assigned a different type.
                QrCodeElementControl qrControl = Control as QrCodeElementControl;
                if (qrControl != null)
                {
                    qrControl.qrcode.Text = value;
                }
                Params["Url"] = value;
                NotifyPropertyChanged("Url");
            }
        }

        public override int Height
        {
            get { return GetInt("Height"); }
            set
            {
                int height = value;
                // Example: with parent height 1000 and Top 900, a value of 500 becomes 100 and
                // then 200. The result can therefore extend past the parent when little room is
                // left.
                if (this.Parent != null)
                    height = Math.Min(height, this.Parent.Height - this.Top);
                height = Math.Max(height, MinSize);
                // Undo records the clamped value, not the requested one.
                SaveUndoData(x => x.Height, height);
                Params["Height"] = height.ToString(CultureInfo.InvariantCulture);
                NotifyPropertyChanged("Height");
                NotifyPropertyChanged("HeightEdit");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public override int Width
        {
            get { return GetInt("Width"); }
            set
            {
                int width = value;
                if (this.Parent != null)
                    width = Math.Min(width, this.Parent.Width - this.Left);
                width = Math.Max(width, MinSize);
                SaveUndoData(x => x.Width, width);
                Params["Width"] = width.ToString(CultureInfo.InvariantCulture);
                NotifyPropertyChanged("Width");
                NotifyPropertyChanged("WidthEdit");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public override void ReInit()
        {
            NotifyPropertyChanged("Url");
        }

        public bool UseUploadUrl
        {
            get
            {
                // Unlike Url, no default is supplied for a missing key.
                return Params["UseUploadUrl"] == "True";
            }
            set
            {
                SaveUndoData(x => x.UseUploadUrl, value);
                Params["UseUploadUrl"] = value.ToString(CultureInfo.InvariantCulture);
                NotifyPropertyChanged("UseUploadUrl");
            }
        }

        public QrCodeElement()
        {
            // Set first, so the key exists before anything reads UseUploadUrl.
            UseUploadUrl = true;
            this.Name = dslrBooth.Localization.Classes.TemplateEditorText.Instance.TemplateEditorAddButton_QR_Code;
            this.NodeName = BaseElement.NodeNameForQrCode;
            this.Width = MinSize;
            this.Height = MinSize;
            this.BackgroundColor = "Transparent";
            this.IsDeletable = true;
        }

        /// <summary>
        /// Nothing is recorded without a parent or when the parent needs no undo service. Otherwise
        /// the property name comes from the lambda, its current value is read by reflection, and
        /// old and new values go to the MonitoredUndo change factory. The setters must call this
        /// before writing Params.
        /// </summary>
        public void SaveUndoData(Expression<Func<QrCodeElement, object>> propertyRefExpr, object newval)
        {
            if (Parent == null)
                return;
            if (Parent.IsUndoServiceRequired)
            {
                string sPropertyName = GetPropertyNameCore(propertyRefExpr.Body);
                var currentValue = this.GetType().GetProperty(sPropertyName).GetValue(this, null);
                MonitoredUndo.DefaultChangeFactory.Current.OnChanging(this, sPropertyName, currentValue, newval);
            }
        }
    }
}
