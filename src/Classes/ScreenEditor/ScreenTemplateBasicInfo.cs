/*
 * Holds the display data for one screen template (its id, name, device label, save date and
 * preview images), raising change notifications through the base class so bound views refresh.
 * Previews are a PNG in the same folder as the template's FileName. PreviewPath reports that file
 * only when it exists, while LargePreview loads it on first read and caches it, so the preview
 * members depend on FileName being set.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Helpers.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class ScreenTemplateBasicInfo : BaseClass
    {
        /// <summary>
        /// Shared preview name joined to the template's folder, e.g. FileName "T\screen.json" gives
        /// "T\preview.png".
        /// </summary>
        public static String PreviewPngFileName = "preview.png";
        
        
        private String _id;
        public String Id { get => _id; set { _id = value; NotifyPropertyChanged(); } }


        private bool _hasToBeDeleted;
        public bool HasToBeDeleted { get => _hasToBeDeleted; set { _hasToBeDeleted = value; NotifyPropertyChanged(); } }

        private String _originalDevice;
        public String OriginalDevice { get => _originalDevice; set { _originalDevice = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// E.g. Name "Welcome" with OriginalDevice "Tablet" gives "Welcome (Tablet)"; a null or
        /// empty device gives just "Welcome".
        /// </summary>
        public String NameAndOriginalDevice
        {
            get
            {
                if (!String.IsNullOrEmpty(OriginalDevice))
                    return Name + " (" + OriginalDevice + ")";
                else
                    return Name;
            }
        }

        private String _name;
        /// <summary>
        /// Also notifies NameAndOriginalDevice, since that computed label has no setter of its own
        /// to raise the change.
        /// </summary>
        public String Name { get => _name; set { _name = value;NotifyPropertyChanged();NotifyPropertyChanged("NameAndOriginalDevice"); } }

        
        private String _localizedName;
        public String LocalizedName { get => _localizedName; set { _localizedName = value; NotifyPropertyChanged(); NotifyPropertyChanged("NameAndOriginalDevice"); } }


        private DateTime _lastSavedDate;
        public DateTime LastSavedDate { get => _lastSavedDate; set { _lastSavedDate = value; NotifyPropertyChanged(); } }

        public String FileName { get; set; }

        private BitmapImage _smallPreview;
        public BitmapImage SmallPreview { get => _smallPreview; set { _smallPreview = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Null means either no FileName or no preview file on disk, so callers can treat null as
        /// "no preview".
        /// </summary>
        public String PreviewPath
        {
            get
            {
                if (String.IsNullOrEmpty(FileName))
                    return null;

                var previewPath = Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName);
                if (File.Exists(previewPath))
                    return previewPath;
                else
                    return null;
            }
        }


        /// <summary>
        /// Unlike PreviewPath, this gives the expected path whether or not the file exists.
        /// </summary>
        public String PreviewFileName
        {
            get
            {

                return Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName);

            }
        }

        private BitmapImage _largePreview;
        public BitmapImage LargePreview
        {
            get
            {
                // Loads at most once per successful read; while the file is missing the cache
                // stays null and later reads try again.
                if (_largePreview == null)
                {
                    try
                    {
                        if (File.Exists(PreviewFileName))
                        {
                            _largePreview = PreviewFileName.ToBitmapImageWaitForUnlock(1400, true);
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while finding or loading the file leaves the cache null, so
                        // the getter returns null instead of throwing.
                        _largePreview = null;
                    }
                }
                return _largePreview;
            }
            set
            {
                // Replacing the cache raises no notification; assigning null makes the next read
                // reload from disk.
                _largePreview = value;
            }
        }

        public void BuildLocalizedName()
        {
            
        }


    }
}
