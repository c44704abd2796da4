/*
 * Models an editable print layout: pixel size, paper size, a resolution multiplier, orientation,
 * background colour, print options and an observable list of elements, and writes all of it to a
 * template.xml inside a template folder. Pixel size and paper size feed each other. A nonzero
 * stored height or width is used as is, and the paper size is matched back to it. A zero one makes
 * the getters compute pixels from the paper size, Orientation and Resolution. The setters for
 * size, paper, resolution, orientation, colour and print options call OnValueChanging before
 * storing, and element collection changes go to the same MonitoredUndo change factory; both record
 * only while IsUndoServiceRequired is true, which the constructor sets to false. Ids follow the
 * lay~nanoid~timestamp~timestamp.zip form, and GetExistingUniqueNanoId reads the nanoid back out
 * of one.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using dslrBooth.Core.Classes;
using Helpers;
using Helpers.Classes;
using MonitoredUndo;
#endregion

namespace dslrBooth.Core.Template
{
    public class Template : TemplateBasicInfo, ITemplate, ISupportsUndo
    {
        /// <summary>
        /// Name of the XML document Save writes in each template folder; Save's cleanup also spares
        /// files whose lower-cased path ends with it.
        /// </summary>
        public static string TemplateXmlFileName = "template.xml";

        public List<string>? MissingGoogleFontNames { get; set; }

        /// <summary>
        /// The constructor hooks CollectionChanged on the collection it creates, which gives added
        /// elements their Parent and forwards changes to undo.
        /// </summary>
        private ObservableCollection<IElement> _elements;

        public ObservableCollection<IElement> Elements
        {
            get => _elements;
            set
            {
                _elements = value;
                NotifyPropertyChanged(nameof(Elements));
            }
        }

        private PaperSize _paperSize;
        /// <summary>
        /// Stored pixel height and width; zero means not set, and the getters then derive the value
        /// from PaperSize, Orientation and Resolution.
        /// </summary>
        private int _height;
        private int _width;
        private bool _printToSecondaryPrinter;
        private bool _print2PerPage;
        /// <summary>
        /// Orientation 0 maps the paper Height to the template Height and the paper Width to Width;
        /// any other value swaps the two in the getters.
        /// </summary>
        private int _orientation;
        private string _backgroundColor;
        private BitmapImage _preview;
        private int _resolution;
        private List<PaperSize> _paperSizes;
        private int _dimensions;
        /// <summary>
        /// Copied once from the shared PaperSizes.List on first read, so each template works on its
        /// own list; the PaperSize getter needs at least two entries in it.
        /// </summary>
        public List<PaperSize> PaperSizes => _paperSizes ?? (_paperSizes = dslrBooth.Core.Classes.PaperSizes.List.ToList());

        public PaperSize PaperSize
        {
            get
            {
                // With no stored paper size, it starts from the entry at index 1 and scans every
                // entry for one whose oriented sides equal the pixel size divided by Resolution;
                // there is no break, so the last match wins. Example: Height 1200, Width 800,
                // Resolution 2, Orientation 0 looks for a paper size with Height 600 and Width
                // 400.
                if (_paperSize == null)
                {
                    _paperSize = PaperSizes[1];
                    foreach (var paperSize in PaperSizes)
                    {
                        var orientedPaperHeight = Orientation == 0 ? paperSize.Height : paperSize.Width;
                        if (Height / Resolution == orientedPaperHeight)
                        {
                            var orientedPaperWidth = Orientation == 0 ? paperSize.Width : paperSize.Height;
                            if (Width / Resolution == orientedPaperWidth)
                            {
                                _paperSize = paperSize;
                            }
                        }
                    }
                }
                return _paperSize;
            }
            set
            {
                // Records undo, then stores the size. A size with exactly Width 1800 and Height
                // 600 also sets Orientation to 1 through its setter, which records its own undo
                // step.
                OnValueChanging(this, "PaperSize", _paperSize, value);
                _paperSize = value;
                if (_paperSize.Width == 1800 && _paperSize.Height == 600)
                {
                    Orientation = 1;
                }
                // Zeroing the stored pixel size makes Height and Width derive from the new paper
                // size. It comes after the Orientation change because that setter may swap _height
                // and _width.
                _height = 0;
                _width = 0;
                NotifyPropertyChanged(nameof(PaperSize));
                NotifyPropertyChanged(nameof(Height));
                NotifyPropertyChanged(nameof(Width));
            }
        }

        public int Height
        {
            get
            {
                // A zero stored height means derived: paper side times Resolution. Example: paper
                // Height 600, Width 400, Resolution 3 gives 1800 with Orientation 0 and 1200 with
                // Orientation 1.
                if (_height == 0)
                {
                    if (Orientation == 0)
                    {
                        return PaperSize.Height * Resolution;
                    }
                    return PaperSize.Width * Resolution;
                }
                return _height;
            }
            set
            {
                // Storing an explicit height drops the cached paper size, so the next PaperSize
                // read matches it again against the new pixel size.
                OnValueChanging(this, "Height", _height, value);
                _height = value;
                _paperSize = null;
                NotifyPropertyChanged(nameof(Height));
                NotifyPropertyChanged(nameof(PaperSize));
            }
        }

        public int Width
        {
            get
            {
                if (_width == 0) {
                    if (Orientation == 0) {
                        return PaperSize.Width * Resolution;
                    }
                    return PaperSize.Height * Resolution;
                }
                return _width;
            }
            set
            {
                // Same as the Height setter: an explicit width clears the cached paper size so it
                // is matched again.
                OnValueChanging(this, "Width", _width, value);
                _width = value;
                _paperSize = null;
                NotifyPropertyChanged(nameof(Width));
                NotifyPropertyChanged(nameof(PaperSize));
            }
        }

        public int Dimensions
        {
            get => _dimensions;
            set
            {
                // Only stores the value; PaperSize, Height and Width are announced as well so that
                // bindings re-read them.
                OnValueChanging(this, "Dimensions", _dimensions, value);
                _dimensions = value;
                NotifyPropertyChanged(nameof(Dimensions));
                NotifyPropertyChanged(nameof(TagForDecimalInDimensionValues));
                NotifyPropertyChanged("PaperSize");
                NotifyPropertyChanged("Height");
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Returns "." only for Dimensions 1 or 2, and an empty string for any other value,
        /// including the default 0.
        /// </summary>
        public string TagForDecimalInDimensionValues =>
            Dimensions is 1 or 2 ? "." : string.Empty;

        public bool PrintToSecondaryPrinter
        {
            get => _printToSecondaryPrinter;
            set
            {
                OnValueChanging(this, nameof(PrintToSecondaryPrinter), _printToSecondaryPrinter, value);
                _printToSecondaryPrinter = value;
                NotifyPropertyChanged(nameof(PrintToSecondaryPrinter));
            }
        }

        public bool Print2PerPage
        {
            get => _print2PerPage;
            set
            {
                OnValueChanging(this, nameof(Print2PerPage), _print2PerPage, value);
                _print2PerPage = value;
                NotifyPropertyChanged(nameof(Print2PerPage));
            }
        }

        public int Resolution
        {
            // A stored 0 reads as 1, so the divisions in the setter below and in the PaperSize
            // getter never divide by zero before a resolution is set.
            get => _resolution is 0 ? 1 : _resolution;
            set
            {
                OnValueChanging(this, "Resolution", _resolution, value);
                // Rescales the stored pixel sizes by dividing by the old multiplier and
                // multiplying by the new one once _resolution is replaced. Example: _height 2400
                // at Resolution 2 changed to 3 gives 2400 / 2 = 1200, then 1200 * 3 = 3600. A zero
                // (derived) size stays zero.
                _height = _height / Resolution;
                _width = _width / Resolution;
                _resolution = value;
                _height = _height * Resolution;
                _width = _width * Resolution;
                NotifyPropertyChanged(nameof(PaperSize));
                NotifyPropertyChanged(nameof(Height));
                NotifyPropertyChanged(nameof(Width));
                NotifyPropertyChanged(nameof(Resolution));
            }
        }

        /// <summary>
        /// Use for the old templates, to avoid they get copied with undo and crash workflows,
        /// instead just use new templates to get correct resolution
        /// </summary>
        /// <param name="res"></param>
        public void SetResolution(int res) {
            // Skips OnValueChanging, the rescaling of stored sizes and every change notification
            // that the Resolution setter performs.
            _resolution = res;
        }

        public int Orientation
        {
            get => _orientation;
            set
            {
                // Swaps the stored sizes only when the orientation really changes and the stored
                // shape disagrees with it. Example: _height 1800 and _width 1200 set to 1 become
                // 1200 by 1800. When both are zero nothing is stored, because the derived getters
                // already swap the paper sides.
                if (_orientation != value &&
                    ((_height > _width && value == 1) || (_width > _height && value == 0)))
                {
                    var height = _height;
                    _height = _width;
                    _width = height;
                }
                // Undo is recorded after the swap, passing the current Orientation as the old
                // value.
                OnValueChanging(this, "Orientation", Orientation, value);
                _orientation = value;
                NotifyPropertyChanged(nameof(Orientation));
                NotifyPropertyChanged(nameof(Height));
                NotifyPropertyChanged(nameof(Width));
            }
        }

        public string BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                // The undo step gets the previous stored text. The field then holds whatever
                // ColorStrings.ConverToHex returns for the input (such as "White" from the
                // constructor), not the raw input.
                OnValueChanging(this, "BackgroundColor", BackgroundColor, value);
                _backgroundColor = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged(nameof(BackgroundColor));
            }
        }

        public Color BackgroundColorObject
        {
            get
            {
                // A null or empty colour falls back to white. Other text is parsed by WPF's
                // ColorConverter, which throws on strings it cannot read.
                if (string.IsNullOrEmpty(BackgroundColor)) {
                    return Colors.White;
                }
                return (Color)ColorConverter.ConvertFromString(BackgroundColor);
            }
            // Writes through BackgroundColor with Color.ToString(), the #AARRGGBB form, so this
            // change is recorded for undo too.
            set => BackgroundColor = value.ToString();
        }

        /// <summary>
        /// Together with PhotoLayoutVisualSeparator it builds and recognises ids starting with lay~
        /// in GetNewId and GetExistingUniqueNanoId.
        /// </summary>
        public const string PhotoLayoutAssetPrefix = "lay";

        public const string PhotoLayoutVisualSeparator = "~";

        public BitmapImage Preview
        {
            get
            {
                // Loads lazily. If the file is missing or loading fails the field stays null, so
                // every later read tries again.
                if (_preview == null) {
                    ReloadPreview();
                }
                return _preview;
            }
            set
            {
                _preview = value;
                NotifyPropertyChanged(nameof(Preview));
            }
        }

        public void ReloadPreview()
        {
            try
            {
                // Looks for preview.png in the folder of FileName. A missing file leaves _preview
                // as it was, any exception sets it to null, and no change notification is raised
                // here.
                if (File.Exists(Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName)))
                {
                    _preview = WpfImageUtility.ToBitmapImageWaitForUnlock(Path.Combine(Path.GetDirectoryName(FileName), PreviewPngFileName), 803, true);
                }
            }
            catch (Exception)
            {
                _preview = null;
            }
        }

        public bool HasErrors { get; set; }

        public bool Resetable { get; set; }

        public bool MissingImage { get; set; }

        public Template()
        {
            // Switched off first so that the setters run below do not record undo steps for the
            // initial values.
            IsUndoServiceRequired = false;
            MissingGoogleFontNames = new List<string>();
            Elements = new ObservableCollection<IElement>();
            Elements.CollectionChanged += Elements_CollectionChanged;
            Name = "Template 1";
            BackgroundColor = "White";
            FileName = string.Empty;
            Resetable = true;
            HasErrors = false; 
            // Set while the stored height and width are still zero, so the rescaling keeps them
            // zero and the size stays derived from the paper size.
            Resolution = 1;
            LastSavedDate = DateTime.Now;
            // New instances start as legacy, with the current machine name as OriginalDevice.
            IsLegacy = true;
            SetOriginalDeviceToMachineName();
        }

        private void Elements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added elements belong to this template: they keep inside its size and record undo.
            foreach (IElement element in e.NewItems ?? Array.Empty<IElement>())
                element.Parent = this;
            // Collection changes reach MonitoredUndo only when the service is switched on, as with
            // property changes.
            if (IsUndoServiceRequired)
            {
                DefaultChangeFactory.Current.OnCollectionChanged(this, "Elements", Elements, e);
            }
        }

        /// <summary>
        /// Makes templateFolder hold everything the template needs. Referenced images are copied
        /// into it, template.xml is written, and then every other file left there is deleted, apart
        /// from preview.png. Image paths go into the XML as bare file names and are set back to
        /// full paths in templateFolder after each element is serialised, so the in-memory template
        /// points at the copies.
        /// </summary>
        public void Save(string templateFolder, bool wasTemplateImported = false)
        {
            var templateXmlPath = GetTemplateFullPathForTemplateFolder(templateFolder);
            // Set before writing, so the saved file carries the new date.
            LastSavedDate = DateTime.Now;

            if (!Directory.Exists(templateFolder))
            {
                DirectoryUtility.CreateDirectoryAndMakeSureItExists(templateFolder);
            }

            // Every other file already in the folder is a deletion candidate until an image
            // element claims it. Paths are lower-cased before the suffix test, so preview.png and
            // template.xml are spared in any letter case.
            var originalFiles = Directory.GetFiles(templateFolder).Where(f => !f.ToLower().EndsWith(PreviewPngFileName, StringComparison.Ordinal) &&
                !f.ToLower().EndsWith(TemplateXmlFileName, StringComparison.Ordinal)).ToList();
            // From here on FileName names the new template.xml, so PreviewPath and ReloadPreview
            // look in templateFolder.
            FileName = templateXmlPath;
            foreach (var element in Elements)
            {
                if (element.NodeName == BaseElement.NodeNameForImage)
                {
                    var imageElement = element as ImageElement;
                    if (imageElement != null)
                    {
                        var path = Path.Combine(templateFolder, Path.GetFileName(imageElement.ImagePath));
                        // For an imported template the image is taken as already present in the
                        // folder, and only the stored name is shortened. Otherwise the image is
                        // copied in, overwriting any file there, unless its path already equals
                        // the target when case is ignored.
                        if (wasTemplateImported)
                        {
                            imageElement.Params["ImagePath"] = Path.GetFileName(path);
                        }
                        else
                        {
                            if (path.ToLower() != imageElement.ImagePath.ToLower())
                            {
                                File.Copy(imageElement.ImagePath, path, true);
                            }
                            imageElement.Params["ImagePath"] = Path.GetFileName(imageElement.ImagePath);
                        }
                        // Taking the target off the deletion list lets a referenced image survive
                        // the cleanup at the end.
                        originalFiles.Remove(path);
                    }
                }
                else if (element.NodeName == BaseElement.NodeNameForText)
                {
                    var textElement = element as TextElement;
                    // Text elements are always saved with an empty ImagePath parameter.
                    textElement.Params["ImagePath"] = string.Empty;
                }
            }

            var xmlDocument = new XmlDocument();
            var declaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDocument.AppendChild(declaration);

            var templateNode = xmlDocument.CreateElement("Template");
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Name", Name.Trim()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Width", Width.ToString()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Height", Height.ToString()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Dimensions", Dimensions.ToString()));
            // Resolution is written as a multiple of DefaultResolution, so Resolution 1 is stored
            // as 300 and 2 as 600.
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Resolution", (Resolution * DefaultResolution).ToString()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "BackgroundColor", BackgroundColor));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "print_2_per_page", Print2PerPage.ToString()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "PrintToSecondaryPrinter", PrintToSecondaryPrinter.ToString()));
            // Invariant culture keeps the date text the same whatever the machine's regional
            // settings.
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "LastSavedDate", LastSavedDate.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "Id", Id));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "IsLegacy", IsLegacy.ToString()));
            templateNode.Attributes.Append(CreateAttribute(xmlDocument, "OriginalDevice", OriginalDevice));
            xmlDocument.AppendChild(templateNode);

            var elementsNode = xmlDocument.CreateElement("Elements");
            templateNode.AppendChild(elementsNode);

            foreach (var element in Elements)
            {
                // Each element serialises itself while its ImagePath parameter still holds the
                // bare file name set above. Only afterwards is that parameter reset to the full
                // path in templateFolder.
                elementsNode.AppendChild(element.Save(xmlDocument));
                if (element.NodeName == BaseElement.NodeNameForImage)
                {
                    var imageElement = element as ImageElement;
                    if (imageElement != null)
                    {
                        var path = Path.Combine(templateFolder, Path.GetFileName(imageElement.ImagePath));
                        imageElement.Params["ImagePath"] = path;
                    }
                }
            }

            xmlDocument.Save(templateXmlPath);

            // Files that no image element claimed are deleted only after template.xml has been
            // written.
            if (originalFiles.Count > 0) {
                DirectoryUtility.DeleteFiles(originalFiles, 150, 5);
            }

        }

        /// <summary>
        /// Creates an attribute on doc with its value set; the caller still has to append it.
        /// </summary>
        public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string val)
        {
            var xmlAttribute = doc.CreateAttribute(name);
            xmlAttribute.Value = val;
            return xmlAttribute;
        }

        /// <summary>
        /// Moves element one step forward, not to the top. Walking the elements in ascending
        /// ZIndex, it swaps ZIndex with the first one that is higher. Example: values 1, 2, 5 with
        /// element at 1 leave element at 2 and the other at 1. Equal values are skipped, and
        /// nothing changes when no element is higher.
        /// </summary>
        public void BringToFront(BaseElement element)
        {
            foreach (var item in from x in Elements.AsEnumerable() orderby x.ZIndex select x)
            {
                if (item.ZIndex <= element.ZIndex)
                {
                    continue;
                }
                var zIndex = item.ZIndex;
                item.ZIndex = element.ZIndex;
                element.ZIndex = zIndex;
                break;
            }
        }

        /// <summary>
        /// Mirror of BringToFront: walks in descending ZIndex and swaps with the first lower one,
        /// moving one step back. Example: values 1, 2, 5 with element at 5 leave element at 2 and
        /// the other at 5.
        /// </summary>
        public void SendToBack(BaseElement element)
        {
            foreach (var item in from x in Elements.AsEnumerable() orderby x.ZIndex descending select x)
            {
                if (item.ZIndex >= element.ZIndex)
                {
                    continue;
                }
                var zIndex = element.ZIndex;
                element.ZIndex = item.ZIndex;
                item.ZIndex = zIndex;
                break;
            }
        }

        /// <summary>
        /// Counts distinct PhotoNumber values. Example: placeholders numbered 1, 1 and 2 give 2
        /// here, while GetNumberOfPhotoPlaceholders gives 3 for the same elements.
        /// </summary>
        public int GetNumberUniquePhotos()
        {
            var list = new List<int>();
            foreach (var element in Elements)
            {
                if (element is PhotoElement photoElement && !list.Contains(photoElement.PhotoNumber))
                {
                    list.Add(photoElement.PhotoNumber);
                }
            }
            return list.Count;
        }

        /// <summary>
        /// Counts every PhotoElement, repeated numbers included.
        /// </summary>
        public int GetNumberOfPhotoPlaceholders()
        {
            var list = new List<int>();
            foreach (var element in Elements)
            {
                if (element is PhotoElement photoElement)
                {
                    list.Add(photoElement.PhotoNumber);
                }
            }
            return list.Count;
        }

        public int GetLargestWidth()
        {
            // Appending 0 keeps Max from throwing when there are no photos, and makes the result 0
            // in that case.
            return (from photo in Elements.OfType<PhotoElement>() select photo.Width).Concat(new[] { 0 }).Max();
        }

        public int GetLargestHeight()
        {
            // Same as GetLargestWidth but for Height; 0 when there are no photos.
            return (from photo in Elements.OfType<PhotoElement>() select photo.Height).Concat(new[] { 0 }).Max();
        }

        public bool HaveUploadQrCode()
        {
            return Elements.OfType<QrCodeElement>().Any();
        }

        public bool HaveSignature()
        {
            return Elements.OfType<UserDataElement>().Any(x => x.DataElementEnum == UserDataElementEnum.Signature);
        }

        public Color GetSignatureColor() {
            // Uses the FontColor of the first UserDataElement in collection order, whatever its
            // DataElementEnum, parsed with ColorConverter; Transparent when there is none.
            var elements = Elements.OfType<UserDataElement>();
            var first = elements.FirstOrDefault();
            if (first == null) {
                return Colors.Transparent;
            }
            return (Color) ColorConverter.ConvertFromString(first.FontColor);
        }

        public UndoRoot GetUndoService()
        {
            // GetUndoRoot returns this, so the template itself is the root whose UndoRoot is
            // looked up here.
            return UndoService.Current[this];
        }

        public void FreeResources()
        {
            // Clearing Preview raises its notification, and the next Preview read tries to load
            // the file from disk again.
            Preview = null;
            SmallPreview = null;

            foreach (var element in Elements)
            {
                TemplateManager.FreeResources(element);
            }
        }

        /// <summary>
        /// Used by MonitoredUndo to undo Template on ItemFieldBase
        /// </summary>
        /// <returns></returns>
        public object GetUndoRoot()
        {
            return this;
        }

        public TemplateBasicInfo GetBasicInfo()
        {
            // LocalizedName is rebuilt first so the copy carries the label for the current
            // language. Previews, IsLegacy and HasToBeDeleted are not copied.
            BuildLocalizedName();
            return new TemplateBasicInfo
            {
                FileName = FileName,
                LastSavedDate = LastSavedDate,
                LocalizedName = LocalizedName,
                Name = Name,
                OriginalDevice = OriginalDevice,
                IsFavoriteForMigration = IsFavoriteForMigration,
                Id = Id
            };
        }

        /// <summary>
        /// true if the service is activated for this template
        /// </summary>
        public bool IsUndoServiceRequired { get; set; }
        /// <summary>
        /// Base value that Save multiplies by Resolution when writing the Resolution attribute.
        /// </summary>
        public const int DefaultResolution = 300;

        private void OnValueChanging(object instance, string propertyName, object oldValue, object newValue)
        {
            // Records the change only while IsUndoServiceRequired is true. Any exception from the
            // change factory is swallowed, so the calling setter still assigns the new value.
            if (IsUndoServiceRequired)
            {
                try
                {
                    DefaultChangeFactory.Current.OnChanging(instance, propertyName, oldValue, newValue);
                }
                catch (Exception)
                { }
            }
        }

        public void GenerateAndSetV7NanoId()
        {
            // Replaces Id with the value from Asset.GetNewV7NanoId rather than the lay~ form that
            // GetNewId builds.
            Id = GetNewV7NanoId();
        }

        /// <summary>
        /// 64 symbols, none of them the ~ separator, so a generated nanoid stays whole when an id
        /// is split at ~.
        /// </summary>
        const string NanoIdAlphabet = "_-0123456789" + "abcdefghijklmnopqrstuvwxyz" + "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public void GenerateAndSetId(string fileNameWithExtension = "", string existingUniqueNanoId = "")
        {
            // Passing GetExistingUniqueNanoId() keeps the nanoid and renews only the timestamps;
            // an empty string makes a fresh one.
            Id = GetNewId(existingUniqueNanoId);
        }

        /// <summary>
        /// Static for TemplateManager.
        /// Builds an id of the form lay~nanoid~timestamp~timestamp.zip, reusing an existing nanoid if given.
        /// </summary>
        /// <param name="existingUniqueNanoId"></param>
        /// <returns></returns>
        public static string GetNewId(string existingUniqueNanoId) {
            // A fresh nanoid is 10 characters drawn from NanoIdAlphabet.
            var nanoId = string.IsNullOrEmpty(existingUniqueNanoId)
                ? NanoidDotNet.Nanoid.Generate(NanoIdAlphabet, 10)
                : existingUniqueNanoId;
            var timeStampId = Helpers.Classes.EventAsset.GetNewTimeStampId(false);
            // The timestamp appears twice: once with every '-' and '_' removed, and once as
            // returned. Example: a-b_c gives abc in the third field and a-b_c in the fourth.
            var timeStampIdWithoutSeparators = timeStampId.Replace("-", string.Empty).Replace("_", string.Empty);
            const string ext = ".zip";
            return $"{PhotoLayoutAssetPrefix}{PhotoLayoutVisualSeparator}{nanoId}{PhotoLayoutVisualSeparator}{timeStampIdWithoutSeparators}{PhotoLayoutVisualSeparator}{timeStampId}{ext}";
        }

        public static string GetNewV7NanoId() {
            return Asset.GetNewV7NanoId();
        }

        public void SetOriginalDeviceToMachineName() {
            OriginalDevice = Environment.MachineName;
        }

        /// <summary>
        /// gets the user specific version in /v7 sub-folder
        /// </summary>
        /// <returns></returns>
        public string GetTemplateV7Folder()
        {
            return TemplateManager.GetTemplateV7FolderForId(Id);
        }

        /// <summary>
        /// gets the admin version where templates are in root folder
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public string GetTemplateFolder(string eventId)
        {
            return TemplateManager.GetTemplateFolderForId(eventId, Id);
        }

        /// <summary>
        /// template.xml in template folder
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public string GetTemplateFullPath(string eventId)
        {
            // Joins the event's template folder with template.xml, the same path Save writes for
            // that folder.
            return GetTemplateFullPathForTemplateFolder(GetTemplateFolder(eventId));
        }

        public static string GetTemplateFullPathForTemplateFolder(string templateFolder)
        {
            return Path.Combine(templateFolder, TemplateXmlFileName);
        }

        /// <summary>
        /// return the first element of type or null if none is found.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetFirstElementOfTypeOrDefault<T>() where T : BaseElement
        {
            // Collection order decides which element is returned; null when none matches.
            return Elements.Where(e => e is T).FirstOrDefault() as T;
        }

        /// <summary>
        /// gets the unique part between the first two separators of an id starting with lay~,
        /// otherwise returns an empty string
        /// </summary>
        /// <returns></returns>
        public string GetExistingUniqueNanoId()
        {
            // Example: lay~Ab3_x9Qz-k~T~T.zip splits at ~ into four parts and returns Ab3_x9Qz-k.
            // lay~Ab3 has only two parts and returns empty, as does any id without the lay~
            // prefix.
            var prefix = $"{PhotoLayoutAssetPrefix}{PhotoLayoutVisualSeparator}";
            if (Id.StartsWith(prefix, StringComparison.Ordinal))
            {
                var parts = Id.Split(PhotoLayoutVisualSeparator);
                if (parts.Length > 2)
                {
                    return parts[1];
                }
                return string.Empty;
            }
            return string.Empty;
        }
    }
}
