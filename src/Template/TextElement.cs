using System.Windows;
using Helpers.Classes.EventPreferences;
using MonitoredUndo;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// A text on the layout ("Text" node), shown and edited in place by TextElemetControl. A new
    /// element shows a default text until the user writes his own: entering the editor clears
    /// the default text, never text the user or a theme has set (WasUserTextInitialized). All
    /// state lives in Params, so Save and Load carry it.
    /// </summary>
    public class TextElement : BaseElement
    {
        private FrameworkElement _control;
        private bool _editorMode;

        public TextElement()
        {
            NodeName = NodeNameForText;
            Name = NodeNameForText;
            Width = DefaultWidth;
            Height = DefaultHeight;
            Params["Text"] = NodeNameForText;
            IsDeletable = true;
        }

        public override bool IsCopyToClipboardAllowed => true;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new TextElemetControl();
                    _control.DataContext = this;
                    _control.Tag = this;
                }
                return _control;
            }
            set => _control = value;
        }

        public string Text
        {
            get => Params.ContainsKey("Text") ? Params["Text"] : string.Empty;
            set
            {
                RecordUndo(nameof(Text), Text, value);
                Params["Text"] = value;
                WasUserTextInitialized = true;
                NotifyPropertyChanged(nameof(Text));
                InvalidatePreviewIfIsIndesign();
            }
        }

        public bool WasUserTextInitialized
        {
            get => Params.ContainsKey("WasUserTextInitialized") && Params["WasUserTextInitialized"] == true.ToString();
            set => Params["WasUserTextInitialized"] = value.ToString();
        }

        /// <summary>
        /// True while the text is being edited in the view.
        /// </summary>
        public bool EditorMode
        {
            get => _editorMode;
            set
            {
                if (value && !WasUserTextInitialized)
                    Text = string.Empty;
                _editorMode = value;
                NotifyPropertyChanged(nameof(EditorMode));
            }
        }

        /// <summary>
        /// A locked element's text cannot be edited.
        /// </summary>
        public virtual bool EditEnabled => !IsLocked;

        /// <summary>
        /// The event asset of a theme's text layer (text that comes as a picture).
        /// </summary>
        public string ImagePath
        {
            get => Params.ContainsKey("ImagePath") ? Params["ImagePath"] : string.Empty;
            set
            {
                Params["ImagePath"] = value;
                NotifyPropertyChanged(nameof(ImagePath));
            }
        }

        protected void RecordUndo(string propertyName, object oldValue, object newValue)
        {
            if (Parent != null && Parent.IsUndoServiceRequired && !Equals(oldValue, newValue))
                DefaultChangeFactory.Current.OnChanging(this, propertyName, oldValue, newValue, "Property changed " + propertyName);
        }

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Text = Text;
            layer.ImagePath = ImagePath;
            return layer;
        }

        public override void LoadFromLayer(LBLayer layer)
        {
            base.LoadFromLayer(layer);
            if (layer.Text != null)
                Text = layer.Text;
        }
    }
}
