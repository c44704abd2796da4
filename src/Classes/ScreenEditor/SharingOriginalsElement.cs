/*
 * A rectangle element that lays out a collection of PhotoNumberAndColor items in a grid. The item
 * list and the column and row counts are properties that raise change notifications. When the
 * designer refreshes its preview, SetValuesBeforeUpdatePreview sizes the preview element's grid
 * from the item count and gives the preview its own collection of the same items.
 * CalculateColumnsAndRows never uses more than two rows.
 */
using System.Collections.ObjectModel;
using System.Windows;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using Helpers.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingOriginalsElement : RectangleElement
    {
        #region fields & properties

        private FrameworkElement _control;
        public override bool IsCopyToClipboardAllowed => false;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new SharingOriginalsElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int MinWidth => 300;

        public override int MinHeight => 300;

       
        private int _columns;

        public int Columns
        {
            get => _columns;
            set
            {
                _columns = value;
                NotifyPropertyChanged("Columns");
            }
        }

        private int _rows;

        public int Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                NotifyPropertyChanged("Rows");
            }
        }

        private ObservableCollection<PhotoNumberAndColor> _screenEditorPhotos;

        public ObservableCollection<PhotoNumberAndColor> ScreenEditorPhotos
        {
            get => _screenEditorPhotos;
            set
            {
                _screenEditorPhotos = value;
                NotifyPropertyChanged("ScreenEditorPhotos");
            }
        }
        
        #endregion
        
        public SharingOriginalsElement()
        {
            Name = Settings.Instance.TextPhotos;
            NodeName = NodeNameForSharingOriginals;
            Width = 300;
            Height = 300;
            BackgroundColor = "#FFFFFFFF";
            Color = "Black";
            Thickness = 1;
            KeepAspect = true;
            FrameSupport = false;
            IsEyeDropperSupported = true;
            IsDeletable = false;
        }

        /// <summary>
        /// much like a textbox, the designer paints the element based on a preview image. Apply any 
        /// settings you want to used here.Usually things like width and height get set to the 
        /// preview object here.
        /// </summary>
        /// <param name="elementForPreview">preview object to apply settings to before re-rendering to preview</param>
        public override void SetValuesBeforeUpdatePreview(BaseElement elementForPreview)
        {
            base.SetValuesBeforeUpdatePreview(elementForPreview);

            // When ScreenEditorPhotos is null, only the base values are copied. The preview then
            // keeps whatever grid and photos it already had.
            if (ScreenEditorPhotos != null)
            {
                var tempElement = (SharingOriginalsElement)elementForPreview;
                tempElement.CalculateColumnsAndRows(ScreenEditorPhotos.Count);
                // A new collection is built, so items added to or removed from this element's list
                // later do not change the preview element's list.
                tempElement.ScreenEditorPhotos = new ObservableCollection<PhotoNumberAndColor>(ScreenEditorPhotos);
            }
        }

        public void CalculateColumnsAndRows(int photosCount)
        {
            // Zero photos still give a 1 by 1 grid, and one or two photos sit in a single row.
            // Three or more use two rows with the column count rounded up: 5 photos give (5 + 1) /
            // 2 = 3 columns, and 4 photos give 2 columns.
            if (photosCount == 0)
            {
                Columns = 1;
                Rows = 1;
                return;
            }

            if (photosCount <= 2)
            {
                Columns = photosCount;
                Rows = 1;
                return;
            }
            Columns = (photosCount + 1) / 2;
            Rows = 2;
        }
    }
}
