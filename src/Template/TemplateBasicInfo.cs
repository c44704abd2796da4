/*
 * Holds the descriptive part of a template: id, name, localized name, original device, save date,
 * file path and preview images. Template extends it, and Template.GetBasicInfo copies these values
 * into a separate instance. Setters raise change notifications through NotifyPropertyChanged, and
 * the Name and LocalizedName setters also announce NameAndOriginalDevice. Preview locations come
 * from the folder of FileName plus preview.png; LargePreview loads that file lazily, while
 * SmallPreview is assigned by callers. BuildLocalizedName swaps known built-in English names for
 * localized labels.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Helpers.Classes;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Template {
    public class TemplateBasicInfo : BaseClass {

        /// <summary>
        /// Name of the empty layout; BuildLocalizedName maps it to the localized None label.
        /// </summary>
        public const string TemplateNone = "None";

        /// <summary>
        /// File name that PreviewPath, PreviewFileName, LargePreview and Template.ReloadPreview
        /// look for next to FileName.
        /// </summary>
        public static string PreviewPngFileName = "preview.png";

        private string _id;

        public string Id
        {
            get => _id;
            set
            {
                _id = value;
                NotifyPropertyChanged(nameof(Id));
            }
        }

        private bool _hasToBeDeleted;
        private bool _isLegacy;
        private string _originalDevice;

        public bool HasToBeDeleted
        {
            get => _hasToBeDeleted;
            set
            {
                _hasToBeDeleted = value;
                NotifyPropertyChanged(nameof(HasToBeDeleted));
            }
        }

        /// <summary>
        /// Legacy layouts (V6) have this property set to true.
        /// Only V7 layouts have IsLegacy = false.
        /// </summary>
        public bool IsLegacy
        {
            get => _isLegacy;
            set
            {
                _isLegacy = value;
                NotifyPropertyChanged(nameof(IsLegacy));
            }
        }

        /// <summary>
        /// Will be set to current device name and shown in V7 template 
        /// when importing from PhotoLayout Repository
        /// </summary>
        public string OriginalDevice {
            get => _originalDevice;
            set
            {
                _originalDevice = value;
                NotifyPropertyChanged(nameof(OriginalDevice));
            }
        }

        /// <summary>
        /// Name + OriginalDevice in case OriginalDevice is not empty.
        /// </summary>
        public string NameAndOriginalDevice { 
            // Example: Name "Wedding" with OriginalDevice "PC-1" gives "Wedding (PC-1)"; with a
            // null or empty device it is just the name.
            get => !string.IsNullOrEmpty(OriginalDevice) ? Name + " (" + OriginalDevice + ")" : Name;
        }

        private string _name;
        private string _localizedName;
        private DateTime _lastSavedDate;
        private BitmapImage _smallPreview;
        private bool _isSmallPreviewLoaded;
        private BitmapImage _largePreview;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(NameAndOriginalDevice));
            }
        }

        public string LocalizedName
        {
            get => _localizedName;
            set
            {
                _localizedName = value;
                NotifyPropertyChanged(nameof(LocalizedName));
                NotifyPropertyChanged(nameof(NameAndOriginalDevice));
            }
        }

        public DateTime LastSavedDate
        {
            get => _lastSavedDate;
            set
            {
                _lastSavedDate = value;
                NotifyPropertyChanged(nameof(LastSavedDate));
            }
        }

        /// <summary>
        /// true if this is selected in admin for migration
        /// Needed for layouts copy from old to new machine
        /// </summary>
        public bool IsFavoriteForMigration { get; set; }
        /// <summary>
        /// Full path of the template.xml, set by Template.Save; every preview path is derived from
        /// its folder.
        /// </summary>
        public string FileName { get; set; }

        public BitmapImage SmallPreview
        {
            get => _smallPreview;
            set
            {
                _smallPreview = value;
                NotifyPropertyChanged(nameof(SmallPreview));
                // A non-null image sets IsSmallPreviewLoaded, but setting null leaves the flag as
                // it was.
                if (SmallPreview != null)
                {
                    IsSmallPreviewLoaded = true;
                }
            }
        }

        public bool IsSmallPreviewLoaded
        {
            get => _isSmallPreviewLoaded;
            set
            {
                _isSmallPreviewLoaded = value;
                NotifyPropertyChanged(nameof(IsSmallPreviewLoaded));
            }
        }

        public string PreviewPath
        {
            get
            {
                // Returns null instead of a path when FileName is unset or preview.png does not
                // exist, so callers can test it for a usable preview.
                if (string.IsNullOrEmpty(FileName))
                {
                    return null;
                }
                var path = Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName);
                return File.Exists(path) ? path : null;
            }
        }

        /// <summary>
        /// Unlike PreviewPath, this does not check that the file exists, and it needs FileName to
        /// be set.
        /// </summary>
        public string PreviewFileName => Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName);

        public BitmapImage LargePreview
        {
            get
            {
                // Loaded once on first read. While the file is missing or loading throws, the
                // field stays null and the next read tries again. The setter stores the value
                // without a change notification.
                if (_largePreview == null)
                {
                    try
                    {
                        if (File.Exists(PreviewFileName))
                        {
                            _largePreview = WpfImageUtility.ToBitmapImageWaitForUnlock(PreviewFileName, 1400,
                                true);
                        }
                    }
                    catch (Exception)
                    {
                        _largePreview = null;
                    }
                }
                return _largePreview;
            }
            set => _largePreview = value;
        }

        public TemplateBasicInfo() { }

        public void BuildLocalizedName()
        {
            // Only an exact, case-sensitive match of Name picks a label from TemplateEditorText; a
            // null Name leaves LocalizedName null.
            LocalizedName = Name switch
            {
                TemplateNone                                  => TemplateEditorText.Instance.TemplateEditorLabel_None,
                "Four poses, single strip (horizontal)"       => TemplateEditorText.Instance.TemplateEditorLabel_Four_poses_single_strip_horizontal,
                "Four poses, double strip (vertical)"         => TemplateEditorText.Instance.TemplateEditorLabel_Four_poses_double_strip_vertical,
                "Four poses, single strip (vertical)"         => TemplateEditorText.Instance.TemplateEditorLabel_Four_poses_single_strip_vertical,
                "One Large, Three small (horizontal)"         => TemplateEditorText.Instance.TemplateEditorLabel_One_Large_Three_small_horizontal,
                "One Pose, double strip (horizontal)"         => TemplateEditorText.Instance.TemplateEditorLabel_One_Pose_double_strip_horizontal,
                "One Pose, double strip (vertical)"           => TemplateEditorText.Instance.TemplateEditorLabel_One_Pose_double_strip_vertical,
                "One Pose, single strip (horizontal)"         => TemplateEditorText.Instance.TemplateEditorLabel_One_Pose_single_strip_horizontal,
                "One Pose, single strip (vertical)"           => TemplateEditorText.Instance.TemplateEditorLabel_One_Pose_single_strip_vertical,
                "Three poses, double strip (vertical)"        => TemplateEditorText.Instance.TemplateEditorLabel_Three_poses_double_strip_vertical,
                "Two poses, double strip (horizontal)"        => TemplateEditorText.Instance.TemplateEditorLabel_Two_poses_double_strip_horizontal,
                _                                             => Name, // for custom templates keep English
            };
        }
    }
}
