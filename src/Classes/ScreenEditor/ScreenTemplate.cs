using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using dslrBooth.Core.Template;
using Helpers.Classes;
using Helpers.Enums;
using MonitoredUndo;
using Helpers;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Identifying fields such as Name, Id, FileName, LocalizedName, OriginalDevice and
    /// LastSavedDate come from ScreenTemplateBasicInfo, and GetBasicInfo copies them out. Through
    /// ISupportsUndo the template serves as its own undo root.
    /// </summary>
    public class ScreenTemplate : ScreenTemplateBasicInfo, ITemplate, INotifyPropertyChanged, ISupportsUndo
    {
        private ScreenTemplateType _type;
        public const int DefaultResolution = 300;
        /// <summary>
        /// Backing store for Elements. The constructor attaches the undo handler to the collection
        /// instance it creates here.
        /// </summary>
        private ObservableCollection<IElement> _elements;
        private int _height;
        private int _width;
        /// <summary>
        /// Holds OrientationLandscape (0) or OrientationPortrait (1). The setter accepts any int,
        /// and a value other than these two matches neither IsOrientationPortrait nor
        /// IsOrientationLandscape and never triggers a swap.
        /// </summary>
        private int _orientation;
        private string _backgroundColor;

        /// <summary>
        /// Width and Height are not computed from this value. The Orientation setter swaps them
        /// when their current shape disagrees with the new value.
        /// </summary>
        public const int OrientationLandscape = 0;
        public const int OrientationPortrait = 1;


        /// <summary>
        /// While true, the Orientation setter only stores the value and raises notifications. It
        /// records no undo, swaps no width and height and moves no elements, so sizes read from a
        /// file are kept exactly as saved.
        /// </summary>
        public bool IsLoading { get; set; }
        /// <summary>
        /// Starts as an empty list in the constructor.
        /// </summary>
        public List<string> MissingGoogleFontNames{ get; set; }

        public ScreenTemplateType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                NotifyPropertyChanged("Type");
            }
        }
        /// <summary>
        /// Stacking is decided by each element's ZIndex, not by its position in this list.
        /// Assigning a new collection raises a change notification but records nothing for undo.
        /// </summary>
        public ObservableCollection<IElement> Elements
        {
            get
            {
                return _elements;

            }
            set
            {
                _elements = value;
                NotifyPropertyChanged("Elements");
            }
        }
        public int Height
        {

            get
            {
                return _height;
            }
            set
            {

                // The old value goes to the undo factory before the field is overwritten, so undo
                // can restore it. Nothing is recorded while IsUndoServiceRequired is false.
                OnValueChanging(this, "Height", _height, value);
                _height = value;
                NotifyPropertyChanged("Height");
            }
        }
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {

                // Recorded with its old value before assignment, like Height. The Orientation
                // setter relies on this, so each half of a swap becomes its own undo entry.
                OnValueChanging(this, "Width", _width, value);
                _width = value;
                NotifyPropertyChanged("Width");
            }

        }
        /// <summary>
        /// Setting a new value outside loading swaps Width and Height when needed and clamps
        /// elements onto the resized canvas, grouping all of it into one undo batch when undo is
        /// on. Setting the same value, or any value while loading, only stores it and raises
        /// notifications.
        /// </summary>
        public int Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                int oldOrientation = _orientation;
                // An unchanged value records nothing and swaps nothing, though the notifications
                // below still fire.
                bool hasOrientationChanged = _orientation != value;
                // The swap and the undo recording happen only outside loading.
                bool isNotLoading = !IsLoading;
                // Captured before the swap. With no elements the clamping step at the end is
                // skipped.
                bool hasElements = Elements != null && Elements.Count > 0;
                bool shouldApplyOrientationChange = isNotLoading && hasOrientationChanged;
                // Tracks whether this call opened an undo batch, so the end of the setter closes
                // only a batch it opened itself.
                bool hasBegunChangeSet = false;

                // The batch opens before any change is recorded. This way the orientation value,
                // the swapped Width and Height and every element move undo together as one step
                // instead of several.
                if (shouldApplyOrientationChange && IsUndoServiceRequired)
                {
                    GetUndoService().BeginChangeSetBatch("ChangeOrientation", true);
                    hasBegunChangeSet = true;
                }

                if (shouldApplyOrientationChange)
                {
                    OnValueChanging(this, "Orientation", oldOrientation, value);
                }

                // Stored even while loading or when unchanged; only the side effects around it are
                // gated.
                _orientation = value;

                if (shouldApplyOrientationChange)
                {
                    // Swaps only when the current shape disagrees with the target. For example,
                    // 1920 by 1080 set to portrait gives Width 1080 and Height 1920. A square
                    // canvas, or one already in the target shape, is left alone.
                    if ((_width > _height && value == OrientationPortrait) || (_height > _width && value == OrientationLandscape))
                    {
                        int previousWidth = _width;
                        // Goes through the property setters rather than the fields, so each half
                        // of the swap is recorded inside the open batch and raises its own
                        // notification.
                        Width = _height;
                        Height = previousWidth;
                    }
                }

                // These fire on every set, loading included, so bindings to the size and to both
                // derived orientation flags refresh even when nothing was swapped.
                NotifyPropertyChanged("Orientation");
                NotifyPropertyChanged("Width");
                NotifyPropertyChanged("Height");
                NotifyPropertyChanged("IsOrientationPortrait");
                NotifyPropertyChanged("IsOrientationLandscape");

                // Runs after the swap, so elements are measured against the new canvas size. It
                // moves each element until its midpoint lies on the canvas.
                if (shouldApplyOrientationChange && hasElements)
                {
                    BringOutOfBoundsElementsInsideCanvas();
                }
                // Closes the batch even when no element moved, so a swap with an empty Elements
                // list still forms one undo step.
                if (hasBegunChangeSet)
                {
                    GetUndoService().EndChangeSetBatch();
                }

            }
        }

        /// <summary>
        /// Derived from Orientation. It is refreshed only through the notifications raised by the
        /// Orientation setter.
        /// </summary>
        public bool IsOrientationPortrait
        {
            get { return Orientation == OrientationPortrait; }
        }
        public bool IsOrientationLandscape
        {
            get
            {
                return Orientation == OrientationLandscape;
            }

        }

        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                // The undo record is made before conversion, with the stored value as the old
                // value and the caller's raw text as the new value.
                OnValueChanging(this, "BackgroundColor", BackgroundColor, value);
                // Kept in the form returned by ColorStrings.ConverToHex rather than as given. Save
                // writes this stored form into the XML.
                _backgroundColor = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// A null or empty colour string reads as white. Any other string is parsed by the WPF
        /// ColorConverter, which throws on text it cannot parse. The setter passes Color.ToString
        /// through BackgroundColor, so undo recording and hex conversion still apply.
        /// </summary>
        public System.Windows.Media.Color BackgroundColorObject
        {
            get
            {
                return string.IsNullOrEmpty(BackgroundColor)
                ? System.Windows.Media.Colors.White
                : (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(BackgroundColor);
            }
            set { BackgroundColor = value.ToString(); }
        }
        
        
        public bool HasErrors { get; set; }
        public bool MissingImage { get; set; }

        /// <summary>
        /// Callback exposed through OpenPaymentSettingsAction. FreeResources sets it back to null.
        /// </summary>
        private Action _openPaymentSettingsAction;

        /// <summary>
        /// Static and writable. Changing it alters the file name used by Save's stale-file filter
        /// and by both full-path helpers, for every template at once.
        /// </summary>
        public static string TemplateXmlFileName = "template.xml";
   
        /// <summary>
        /// Starts with undo recording off, an empty element list, the name "Template 1", a white
        /// background, the current time as LastSavedDate and this computer's name as
        /// OriginalDevice.
        /// </summary>
        public ScreenTemplate()
        {
            // Turned off first, so the defaults assigned below, such as BackgroundColor, are not
            // recorded as undoable changes.
            IsUndoServiceRequired = false;
            MissingGoogleFontNames = new List<string>();
            Elements = new ObservableCollection<IElement>();
            // Attached right after the collection is created, so later adds and removes can be
            // recorded for undo.
            Elements.CollectionChanged += Elements_CollectionChanged;
            Name = "Template 1";
            BackgroundColor = "White";
            HasErrors = false;
            LastSavedDate = DateTime.Now;
            SetOriginalDeviceToMachineName();
        }

        /// <summary>
        /// Forwards the collection change, together with the collection itself, to the undo factory
        /// under the property name Elements, so adding or removing an element can be undone.
        /// Nothing is recorded while undo is off.
        /// </summary>
        private void Elements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsUndoServiceRequired)
            {
                DefaultChangeFactory.Current.OnCollectionChanged(this, "Elements", Elements, e);
            }
        }
        /// <summary>
        /// Writes the template into templateFolder. It copies each referenced image next to the
        /// XML, serialises every element except the scan-to-pay opaque layer, then deletes leftover
        /// files. With wasTemplateImported true, nothing is copied and only the stored image file
        /// names are rewritten.
        /// </summary>
        public void Save(string templateFolder, bool wasTemplateImported = false)
        {
            var fileFullPath = GetTemplateFullPathForTemplateFolder(templateFolder);

            // Get new DateTime for SaveTime
            DateTime saveTime = DateTime.Now;

            // Make sure the folder exists
            if (!Directory.Exists(templateFolder))
            {
                DirectoryUtility.CreateDirectoryAndMakeSureItExists(templateFolder);
            }

            // Get a list of all files in the folder
            List<string> originalFiles = Directory.GetFiles(templateFolder).Where(f => !f.ToLower().EndsWith(PreviewPngFileName, System.StringComparison.Ordinal) && !f.ToLower().EndsWith(TemplateXmlFileName, System.StringComparison.Ordinal)).ToList();

            // Mail templates store images under event asset ids rather than under their source
            // file names. Every other type keeps the source name.
            bool isMail = Type == ScreenTemplateType.Mail;

            // Copy all images to working folder stream
            foreach (var element in Elements)
            {
                // Only image elements take part in copying and in the stale-file bookkeeping. Text
                // elements are handled in the else branch.
                ImageElement imageElement = element as ImageElement;

                if (imageElement != null)
                {
                    // Skips image elements with no path, and those whose path equals the folder
                    // path itself.
                    if (!string.IsNullOrEmpty(imageElement.ImagePath) && !imageElement.ImagePath.Equals(templateFolder))
                    {
                        string destinationPath;
                        if (isMail)
                        {
                            string imageAssetId;
                            // A fresh id is built when none was generated yet. The same new
                            // timestamp id serves as both the id and the name part, with the
                            // source file's extension, so the copied file's name no longer depends
                            // on the source file name.
                            if (!imageElement.IsImageAssetIdGenerated)
                            {
                                // make sure it stays unique.
                                string uniqueNanoId = EventAsset.GetNewTimeStampId();
                                string extension = Path.GetExtension(imageElement.ImagePath);
                                imageAssetId = EventAsset.BuildEventAssetId(uniqueNanoId, EventAssetTypeEnum.NewScreenMail, uniqueNanoId,
                                  extension);

                            }
                            else
                            {
                                // An id generated earlier is the image path itself, so its file
                                // name part becomes the destination name unchanged.
                                imageAssetId = imageElement.ImagePath;
                            }

                            destinationPath = Path.Combine(templateFolder, Path.GetFileName(imageAssetId));
                        }
                        else
                        {
                            // Other template types copy the image under its own file name into the
                            // folder.
                            destinationPath = Path.Combine(templateFolder, Path.GetFileName(imageElement.ImagePath));

                        }



                        // A source file that does not exist leaves Params untouched and copies
                        // nothing, but its destination is still taken out of the stale list below.
                        if (File.Exists(imageElement.ImagePath))
                        {
                            if (wasTemplateImported)
                            {
                                // For imported templates nothing is copied; Params only gets the
                                // destination file name.
                                imageElement.Params["ImagePath"] = Path.GetFileName(destinationPath);
                            }
                            else
                            {
                                // Mimic saving image behaviors like the Asset Manager, where we want to use a timestamp id so the file name changes.
                                if (destinationPath.ToLower() != imageElement.ImagePath.ToLower())
                                {
                                    // Copies with overwrite, except when source and destination
                                    // are the same path ignoring case. That happens when the image
                                    // already sits in the folder under its final name.
                                    File.Copy(imageElement.ImagePath, destinationPath, true);
                                }

                                // Params gets the bare file name before the XML is built below.
                                imageElement.Params["ImagePath"] = Path.GetFileName(destinationPath);

                            }
                        }

                        // Keeps this file out of the stale-file deletion at the end. The removal
                        // compares the full path exactly as built here, including its case.
                        originalFiles.Remove(destinationPath);
                    }
                }
                else
                {
                    var textElement = element as TextElement;

                    if (textElement != null)
                    {
                        // Clears any image path on text elements before they are serialised.
                        textElement.Params["ImagePath"] = string.Empty;

                    }

                }

            }

            // Save XML
            var doc = new XmlDocument();
         // Declares UTF-8 in the header, and XmlDocument.Save writes the file using the encoding
         // named by that declaration.
         var declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(declaration);

            var root = doc.CreateElement("Template");
         // Name is trimmed, and numbers are formatted with the invariant culture, so the file
         // reads back the same under any locale.
         root.Attributes.Append(CreateAttribute(doc, "Name", Name.Trim()));
         root.Attributes.Append(CreateAttribute(doc, "Width", Width.ToString(CultureInfo.InvariantCulture)));
         root.Attributes.Append(CreateAttribute(doc, "Height", Height.ToString(CultureInfo.InvariantCulture)));
         root.Attributes.Append(CreateAttribute(doc, "BackgroundColor", BackgroundColor));
         // The save time is written in the invariant culture's default date and time format.
         root.Attributes.Append(CreateAttribute(doc, "LastSavedDate", saveTime.ToString(CultureInfo.InvariantCulture)));
         root.Attributes.Append(CreateAttribute(doc, "Id", Id));
         root.Attributes.Append(CreateAttribute(doc, "OriginalDevice", OriginalDevice));
         root.Attributes.Append(CreateAttribute(doc, "Orientation", Orientation.ToString(CultureInfo.InvariantCulture)));
            doc.AppendChild(root);

            var elements = doc.CreateElement("Elements");
            root.AppendChild(elements);

            foreach (IElement elem in Elements)
            {
                if (elem is ScanToPayOpaqueLayerElement)
                {
                    continue; // always just load the generated default
                }

                // Each element builds its own node in this document, and the nodes are appended in
                // collection order. File order therefore follows the list, not ZIndex.
                elements.AppendChild(elem.Save(doc));


                // This runs after the node was built, so image and background image elements get
                // their in-memory Params path changed to the full path inside templateFolder. The
                // appended node is not changed by it.
                if (elem.NodeName == BaseElement.NodeNameForImage || elem.NodeName == BaseElement.NodeNameForBackgroundImage)
                {
                    var imgElem = elem as ImageElement;
                    if (imgElem != null)
                    {
                        string updatedImagePath = Path.Combine(templateFolder, Path.GetFileName(imgElem.ImagePath));
                        imgElem.Params["ImagePath"] = updatedImagePath;
                    }
                }
            }

            // Writes or replaces the XML file. Stale files are deleted only after this succeeds,
            // since an exception here ends the method first.
            doc.Save(fileFullPath);
         
            // Remove any old/stale files
            if (originalFiles.Count > 0)
            {
                // Removes whatever is still listed: files that were in the folder before the save,
                // other than the preview and the XML, that no image element claimed as its
                // destination.
                DirectoryUtility.DeleteFiles(originalFiles, 150, 5 );

            }
        }

        /// <summary>
        /// Serialises the first scan-to-pay QR code element into a throwaway XmlDocument and
        /// returns its outer XML. Returns an empty string when the template has none.
        /// </summary>
        public string GetScanToPayQRCodeElementOuterXml()
        {
            ScanToPayQRCodeElement scanToPayQrCodeElement = GetFirstElementOfTypeOrDefault<ScanToPayQRCodeElement>();
            if (scanToPayQrCodeElement == null)
            {
                return string.Empty;
            }

            var doc = new XmlDocument();
            return scanToPayQrCodeElement.Save(doc).OuterXml;
        }

        /// <summary>
        /// Creates an attribute owned by doc and sets its value. The caller still has to append it
        /// to an element.
        /// </summary>
        public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string val)
        {

         var attribute = doc.CreateAttribute(name);
            attribute.Value = val;
            return attribute;
        }
        /// <summary>
        /// Moves the element up one step by swapping ZIndex with the nearest element above it;
        /// elements sharing its ZIndex are passed over. For example, with A=0, B=1 and C=2,
        /// BringToFront(A) gives A=1 and B=0. Nothing happens when no element is higher. After a
        /// swap, the background image is pushed back to 0, which may renumber the rest.
        /// </summary>
        public void BringToFront(BaseElement element)
        {
            // OrderBy buffers its input on the first read, and the loop stops right after its one
            // swap. Changing ZIndex inside the loop therefore does not disturb the iteration.
            foreach (IElement elem in Elements.OrderBy(x => x.ZIndex))
            {
                if (elem.ZIndex > element.ZIndex)
                {
                    int temp = elem.ZIndex;
                    elem.ZIndex = element.ZIndex;
                    element.ZIndex = temp;
                    MoveBackgroundImageElementToBottomIfNecessary();
                    break;
                }
            }
        }
        /// <summary>
        /// Mirror of BringToFront: swaps ZIndex with the nearest element below. For example, with
        /// A=0, B=1 and C=2, SendToBack(C) gives C=1 and B=2. When a background image holds 0, it
        /// is put back at 0 afterwards, so no other element ends below it.
        /// </summary>
        public void SendToBack(BaseElement element)
        {
            foreach (IElement elem in Elements.OrderByDescending(x => x.ZIndex))
            {
                if (elem.ZIndex < element.ZIndex)
                {
                    int temp = element.ZIndex;
                    element.ZIndex = elem.ZIndex;
                    elem.ZIndex = temp;
                    MoveBackgroundImageElementToBottomIfNecessary();
                    break;
                }
            }
        }
        /// <summary>
        /// Puts the first unlock button on top. If the button does not already hold the largest
        /// ZIndex, every other element is renumbered 0, 1, 2 in its current order and the button
        /// gets the next number. For example, with the button at 1 and others at 0, 2 and 5, the
        /// others become 0, 1 and 2 and the button becomes 3. A button tied for the largest value
        /// counts as already on top.
        /// </summary>
        public void MoveUnlockButtonElementToFrontIfNecessary()
        {
            var unlockButtonElement = Elements.OfType<UnlockButtonElement>().FirstOrDefault();
            if (unlockButtonElement == null)
            {
                return;

            }

            // Max cannot fail on an empty sequence here, because the button found above is itself
            // in Elements.
            int largestZIndex = Elements.Select(e => e.ZIndex).Max();
            if (unlockButtonElement.ZIndex == largestZIndex)
            {
                // if the Z index is already the largest, return
                return;
            }

            // renumber all other Z indexes from 0
            var orderedElements = Elements.Where(e => e!=unlockButtonElement).OrderBy(e => e.ZIndex);
            int index = 0;
            foreach (var element in orderedElements)
            {
               element.ZIndex = index;
                index++;
            }
            

            unlockButtonElement.ZIndex = index;
            
        }
       


        /// <summary>
        /// Same renumbering as MoveUnlockButtonElementToFrontIfNecessary, applied to the first
        /// guest QR code element, which ends with the highest ZIndex.
        /// </summary>
        public void MoveGuestQRCodeElementToFrontIfNecessary()
        {
            var qrElement = Elements.OfType<GuestQRCodeElement>().FirstOrDefault();
            if (qrElement == null)
            {
                return;

            }

            int largestZIndex = Elements.Select(e => e.ZIndex).Max();
            if (qrElement.ZIndex == largestZIndex)
            {
                // if the Z index is already the largest, return
                return;
            }

            // renumber all other Z indexes from 0
            var orderedElements = Elements.Where(e => e!=qrElement).OrderBy(e => e.ZIndex);
            int index = 0;
            foreach (var element in orderedElements)
            {
               element.ZIndex = index;
                index++;
            }
            
            qrElement.ZIndex = index;
            
        }

        /// <summary>
        /// Pins the first background image to ZIndex 0 and renumbers all other elements from 1 in
        /// their current order. For example, a background at 3 with others at 0, 1 and 2 ends as
        /// background 0 and others 1, 2 and 3. It returns early when the background already holds
        /// 0, even if another element shares that value.
        /// </summary>
        public void MoveBackgroundImageElementToBottomIfNecessary()
        {
            var backgroundImageElement = Elements.OfType<BackgroundImageElement>().FirstOrDefault();
            if (backgroundImageElement == null || backgroundImageElement.ZIndex==0)
            {
                return;
            }
            backgroundImageElement.ZIndex = 0;

            var orderedElements = Elements.Where(e => e != backgroundImageElement).OrderBy(e => e.ZIndex);
            int index = 1;
            foreach (var element in orderedElements)
            {
                element.ZIndex = index;
                index += 1;
            }
        }

        /// <summary>
        /// Puts the first live view element at ZIndex 1, directly above the background image, then
        /// renumbers everything else from 2 in current order. The background is placed first so it
        /// keeps 0. With no background element, 0 stays unused. Returns early when the live view
        /// element already holds 1.
        /// </summary>
        public void MoveStartLiveViewElementToBottomOnTopOfBackgroundImageIfNecessary()
        {
            var startLiveViewElement = Elements.OfType<StartLiveViewElement>().FirstOrDefault();
            if (startLiveViewElement == null || startLiveViewElement.ZIndex == 1)
            {
                return;
            }

            MoveBackgroundImageElementToBottomIfNecessary();

            startLiveViewElement.ZIndex = 1;

            // Leaves out every background image element, not only the first, so any further ones
            // keep the values the background step gave them.
            var orderedElements = Elements.Where(e => !(e is BackgroundImageElement) && e != startLiveViewElement).OrderBy(e => e.ZIndex);
            int index = 2;
            foreach (var element in orderedElements)
            {
                element.ZIndex = index;
                index += 1;
            }
        }

        /// <summary>
        /// Largest width among photo elements, or 0 when there are none. The appended 0 keeps Max
        /// from throwing on an empty sequence.
        /// </summary>
        public int GetLargestWidth()
        {
            return Elements.OfType<PhotoElement>().Select((photo) => photo.Width).Concat(new[] { 0 }).Max();
        }

        /// <summary>
        /// Largest photo element height, with the same 0 fallback for a template without photo
        /// elements.
        /// </summary>
        public int GetLargestHeight()
        {
            return Elements.OfType<PhotoElement>().Select((photo) => photo.Height).Concat(new[] { 0 }).Max();
        }

        /// <summary>
        /// Returns the UndoRoot that MonitoredUndo keeps for this template as root object. The
        /// Orientation setter opens and closes its batches on it.
        /// </summary>
        public UndoRoot GetUndoService()
        {
            return UndoService.Current[this];
        }

        /// <summary>
        /// Releases each element through TemplateManager and drops the payment settings callback.
        /// The element list itself stays in place.
        /// </summary>
        public void FreeResources()
        {
            foreach (var e in Elements)
            {
                TemplateManager.FreeResources(e);
            }
            _openPaymentSettingsAction = null;
        }
        
		/// <summary>
		/// The template is its own undo root, so changes recorded for its properties and for its
		/// Elements collection share one undo history.
		/// </summary>
		public object GetUndoRoot()
        {
            return this;
        }

        /// <summary>
        /// Set to false in the constructor. While false, no property change or collection change is
        /// recorded and the Orientation setter opens no batch.
        /// </summary>
        public bool IsUndoServiceRequired { get; set; }

        /// <summary>
        /// Records a property change for undo, with the old and new value, before the caller
        /// overwrites the field.
        /// </summary>
        private void OnValueChanging(object instance,
            string propertyName, object oldValue, object newValue)
        {
            // Call the change service to notify observers and to record undo information.
            if (IsUndoServiceRequired)
            {
                // Exceptions from the change factory are written to debug output and swallowed, so
                // the caller's property set still completes.
                try
                {
                    DefaultChangeFactory.Current.OnChanging(
                        instance, propertyName, oldValue, newValue);
                }
                catch (Exception ex)
                {
                    // Ignore when a change cannot be notified.
                    Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Replaces Id with a new event asset id built from the template's Type and the given file
        /// name.
        /// </summary>
        public void GenerateAndSetId(string fileNameWithExtension, string existingUniqueNanoId ="" )
        {
            Id = GetNewId(Type, fileNameWithExtension);


        }

        /// <summary>
        /// Replaces Id with a new id from Asset.GetNewV7NanoId.
        /// </summary>
        public void GenerateAndSetV7NanoId()
        {
            Id = GetNewV7NanoId();
        }

        public static string GetNewV7NanoId()
        {
            return Asset.GetNewV7NanoId();
        }

        /// <summary>
        /// Builds an id from a new timestamp id, the asset type mapped from the template type, and
        /// the file name split into stem and extension. For "welcome.png" the stem is "welcome" and
        /// the extension is ".png". A name with no extension passes an empty extension.
        /// </summary>
        public static string GetNewId(ScreenTemplateType screenTemplateType, string fileNameWithExtension)
        {
            string uniqueNanoId = EventAsset.GetNewTimeStampId();
            EventAssetTypeEnum assetType = GetEventAssetTypeForScreenTemplateType(screenTemplateType);

            string fileName = Path.GetFileNameWithoutExtension(fileNameWithExtension);
            string extension = Path.GetExtension(fileNameWithExtension);

            return EventAsset.BuildEventAssetId(uniqueNanoId, assetType, fileName, extension);
        }

        /// <summary>
        /// Records the current computer's name as the original device. The constructor calls it, so
        /// every new template starts stamped with the machine that created it.
        /// </summary>
        public void SetOriginalDeviceToMachineName()
        {
            OriginalDevice = Environment.MachineName;
        }

        /// <summary>
        /// Eventable maps to its own asset type. Every other template type, Mail included, maps to
        /// the greeting type.
        /// </summary>
        public static EventAssetTypeEnum GetEventAssetTypeForScreenTemplateType(ScreenTemplateType screenTemplateType)
        {
            switch (screenTemplateType)
            {
                case ScreenTemplateType.Eventable:
                    return EventAssetTypeEnum.NewScreenEventable;
                default:
                    return EventAssetTypeEnum.NewScreenGreeting;
            }
        }

        /// <summary>
        /// Maps the three named template types to their booth asset types. Any other value falls
        /// back to the greeting type.
        /// </summary>
        public BoothAssetTypeEnum GetBoothAssetTypeForScreenTemplateType()
        {
            switch (Type)
            {
                case ScreenTemplateType.Eventable:
                    return BoothAssetTypeEnum.PreferencesScreenEventable;
                case ScreenTemplateType.Greeting:
                    return BoothAssetTypeEnum.PreferencesScreenGreeting;
                case ScreenTemplateType.Mail:
                    return BoothAssetTypeEnum.PreferencesScreenMail;

            }
            return BoothAssetTypeEnum.PreferencesScreenGreeting;
        }

        /// <summary>
        /// The folder depends on both Id and the booth asset type of Type, so changing either one
        /// changes where the template is looked for.
        /// </summary>
        public string GetTemplateV7Folder()
        {
            BoothAssetTypeEnum boothAssetType = GetBoothAssetTypeForScreenTemplateType();
            return ScreenTemplateManager.GetScreenTemplateV7FolderForId(Id, boothAssetType);
        }

        public string GetTemplateV7FullPath()
        {
            return GetTemplateV7FullPathForTemplateFolder(GetTemplateV7Folder());
        }

        /// <summary>
        /// Joins the template XML file name to the folder, giving the same result as
        /// GetTemplateFullPathForTemplateFolder.
        /// </summary>
        public static string GetTemplateV7FullPathForTemplateFolder(string templateFolder)
        {
            return Path.Combine(templateFolder, TemplateXmlFileName);
        }

        /// <summary>
        /// Returns a new info object holding copies of the identifying fields. Later edits to
        /// either object do not affect the other.
        /// </summary>
        public ScreenTemplateBasicInfo GetBasicInfo()
        {
            return new ScreenTemplateBasicInfo()
            {
                FileName = FileName,
                LastSavedDate = LastSavedDate,
                LocalizedName = LocalizedName,
                Name = Name,
                OriginalDevice = OriginalDevice,
                Id = Id
            };
        }

        /// <summary>
        /// Returns the first element of type T in collection order, or null when none exists. The
        /// single-button lookups below all use it, so only the first of several same-type elements
        /// is ever touched.
        /// </summary>
        public T GetFirstElementOfTypeOrDefault<T>() where T:BaseElement
        {
            return Elements.Where(e => e is T).FirstOrDefault() as T;
        }


        /// <summary>
        /// Shows or hides the first button of each sharing type according to its matching setting.
        /// Button types absent from the template are skipped.
        /// </summary>
        public void SetVisibilityForSharingScreenButtonsBasedOnSettings()
        {
            var whatsAppButton = GetFirstElementOfTypeOrDefault<SharingWhatsAppButtonElement>();
            if (whatsAppButton != null)
            {
                whatsAppButton.IsVisible = Settings.Instance.IsWhatsAppSharingEnabled;
            }

            var smsButton = GetFirstElementOfTypeOrDefault<SharingSMSButtonElement>();
            if (smsButton != null)
            {
                smsButton.IsVisible = Settings.Instance.UseSms;
            }

            var emailButton = GetFirstElementOfTypeOrDefault<SharingEmailButtonElement>();
            if (emailButton != null)
            {
                emailButton.IsVisible = Settings.Instance.UseEmail;

            }

            var qrButton = GetFirstElementOfTypeOrDefault<SharingScanQRButtonElement>();
            if (qrButton != null)
            {
                qrButton.IsVisible = Settings.Instance.UseQrCode;

            }

            var retakeButton = GetFirstElementOfTypeOrDefault<SharingRetakeButtonElement>();
            if (retakeButton != null)
            {
                retakeButton.IsVisible = Settings.Instance.IsRetakeButtonEnabled;
            }

            var sessionGalleryButton = GetFirstElementOfTypeOrDefault<SessionGalleryButtonElement>();
            if (sessionGalleryButton != null)
            {
                sessionGalleryButton.IsVisible = Settings.Instance.SharingShowOriginals;
            }

        }


        /// <summary>
        /// With booth icons enabled, each start button follows its own mode setting. Otherwise all
        /// four are hidden through SetVisibilityForStartSessionButtons.
        /// </summary>
        public void SetVisibilityForStartSessionButtonsBasedOnSettings(bool areWelcomeScreenBoothIconsEnabled)
        {
            if (areWelcomeScreenBoothIconsEnabled)
            {
                var photoButton = GetFirstElementOfTypeOrDefault<StartPrintSessionButtonElement>();
                if (photoButton != null)
                {
                    photoButton.IsVisible = Settings.Instance.IsPhotoModeEnabled;
                }

                var gifButton = GetFirstElementOfTypeOrDefault<StartGIFSessionButtonElement>();
                if (gifButton != null)
                {
                    gifButton.IsVisible = Settings.Instance.IsOnlyGIF;
                }

                var boomerangButton = GetFirstElementOfTypeOrDefault<StartBoomerangSessionButtonElement>();
                if (boomerangButton != null)
                {
                    boomerangButton.IsVisible = Settings.Instance.IsSlowMoOr360ModeEnabled;
                }

                var videoButton = GetFirstElementOfTypeOrDefault<StartVideoSessionButtonElement>();
                if (videoButton != null)
                {
                    videoButton.IsVisible = Settings.Instance.IsVideo;
                }

                return;
            }

            SetVisibilityForStartSessionButtons(false);
        }

        /// <summary>
        /// Applies one visibility to the first start button of each of the four session types that
        /// is present.
        /// </summary>
        public void SetVisibilityForStartSessionButtons(bool isVisible)
        {
            var photoButton = GetFirstElementOfTypeOrDefault<StartPrintSessionButtonElement>();
            if (photoButton != null)
            {
                photoButton.IsVisible = isVisible;
            }

            var gifButton = GetFirstElementOfTypeOrDefault<StartGIFSessionButtonElement>();
            if (gifButton != null)
            {
                gifButton.IsVisible = isVisible;
            }

            var boomerangButton = GetFirstElementOfTypeOrDefault<StartBoomerangSessionButtonElement>();
            if (boomerangButton != null)
            {
                boomerangButton.IsVisible = isVisible;
            }

            var videoButton = GetFirstElementOfTypeOrDefault<StartVideoSessionButtonElement>();
            if (videoButton != null)
            {
                videoButton.IsVisible = isVisible;
            }

        }

        /// <summary>
        /// Puts the new element on top by giving it a ZIndex equal to the count before adding; with
        /// elements at 0, 1 and 2 it gets 3. This is the highest only while existing values run
        /// from 0 without gaps or ties. Adding raises CollectionChanged, which records undo when
        /// enabled.
        /// </summary>
        public void AddElement(IElement element)
        {
            element.IsIndesign = false;
            element.Parent = this;
            element.ZIndex = Elements.Count;
            Elements.Add(element);
        }
        /// <summary>
        /// Removes the element whose Control is the given UI element, unless it is marked not
        /// deletable. For an image element, it may then delete the image file as well.
        /// </summary>
        public void DeleteElement(UIElement selElement)
        {
            IElement foundElement = null;

            // The loop has no break, so if several elements share the control, the last one found
            // is removed.
            foreach (IElement elem in Elements)
            {
                if (elem.Control == selElement)
                {
                    foundElement = elem;

                }
            }

            if (foundElement != null)
            {
                if (!foundElement.IsDeletable)
                {
                    return;
                }
                // Removed before the shared-file check below, so that check only sees the elements
                // that remain.
                Elements.Remove(foundElement);

                var imageElement = foundElement as ImageElement;
                // File cleanup needs a template file name that exists on disk and an image path
                // that exists too.
                if (imageElement != null && !string.IsNullOrEmpty(FileName) && File.Exists(FileName) && imageElement.ImagePath != null && File.Exists(imageElement.ImagePath))
                {
                    // clean up files from the filesystem.
                    imageElement.Control = null;
                    // The control and bitmap references are both cleared before any deletion
                    // attempt, even when the file ends up being kept.
                    imageElement.BitmapImage = null;

                    // Only files sitting in the same directory as the template file are candidates
                    // for deletion; images elsewhere are never deleted. Directories are compared
                    // ignoring case.
                    string destinationDirectory = Path.GetDirectoryName(imageElement.ImagePath);
                    string currentFileDirectory = Path.GetDirectoryName(FileName);

                    // must be sure that item is stored in the indesign directory
                    if (currentFileDirectory != null  && destinationDirectory != null && File.Exists(imageElement.ImagePath) && destinationDirectory.ToLower() == currentFileDirectory.ToLower())
                    {
                        // Do not delete the file if it is used by another image element on the template.
                        bool doesAnotherImageUseThisFile = Elements.OfType<ImageElement>().Any(image => imageElement.ImagePath.ToLower() == image.ImagePath?.ToLower());
                        // A remaining image element with the same path, compared ignoring case,
                        // keeps the file on disk.
                        if (doesAnotherImageUseThisFile)
                        {
                            return;
                        }

                        
                        try
                        {
                            // Any exception from the delete is swallowed, and the element stays
                            // removed either way.
                            DirectoryUtility.DeleteFile(imageElement.ImagePath, 150, 5);
                        }
                        catch (Exception)
                        {
                            // Ignore errors if you can't delete the file.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first email button, or creates one and hands it to addElementAction, which
        /// decides how it joins the template. The button is then reset to default style, the given
        /// size, no rotation, a locked aspect and visibility from the email setting. When
        /// updatePreview is true, both previews are rebuilt after the reset.
        /// </summary>
        public SharingEmailButtonElement ResetSharingEmailButton(int width, int height, bool updatePreview, Action<IElement> addElementAction)
        {
            var emailButtonElement = GetFirstElementOfTypeOrDefault<SharingEmailButtonElement>();
            if (emailButtonElement == null)
            {
                emailButtonElement = new SharingEmailButtonElement();

                // If this action does not put the element into Elements, the next call finds
                // nothing and creates another button.
                addElementAction(emailButtonElement);

            }
            

            emailButtonElement.IsDefaultStyleEnabled = true;
            emailButtonElement.Width = width;
            emailButtonElement.Height = height;
            emailButtonElement.Rotation = 0;
            emailButtonElement.KeepAspect = true;
            emailButtonElement.IsVisible = Settings.Instance.UseEmail;

            if (updatePreview)
            {
                emailButtonElement.UpdatePreview();
                emailButtonElement.UpdateIconPreview();

            }

            return emailButtonElement;

        }

        /// <summary>
        /// Same find-or-create and reset as the email button, with visibility taken from the SMS
        /// setting.
        /// </summary>
        public SharingSMSButtonElement ResetSharingSMSButton(int width, int height, bool updatePreview, Action<IElement> addElementAction)
        {
            var smsButtonElement = GetFirstElementOfTypeOrDefault<SharingSMSButtonElement>();
            if (smsButtonElement == null)
            {
                smsButtonElement = new SharingSMSButtonElement();
                addElementAction(smsButtonElement);

            }

            smsButtonElement.IsDefaultStyleEnabled = true;

            smsButtonElement.Width = width;
            smsButtonElement.Height = height;
            smsButtonElement.KeepAspect = true;
            smsButtonElement.Rotation = 0;
            smsButtonElement.IsVisible = Settings.Instance.UseSms;

            if (updatePreview)
            {
                smsButtonElement.UpdatePreview();
                smsButtonElement.UpdateIconPreview();

            }

            return smsButtonElement;

        }

        /// <summary>
        /// Same find-or-create and reset, with visibility taken from the QR code setting.
        /// </summary>
        public SharingScanQRButtonElement ResetSharingScanQRButton(int width, int height, bool updatePreview, Action<IElement> addElementAction)
        {

            var qrButtonElement = GetFirstElementOfTypeOrDefault<SharingScanQRButtonElement>();
            if (qrButtonElement == null)
            {
                qrButtonElement = new SharingScanQRButtonElement();
                addElementAction(qrButtonElement);

            }

            qrButtonElement.IsDefaultStyleEnabled = true;

            qrButtonElement.Width = width;
            qrButtonElement.Height = height;
            qrButtonElement.KeepAspect = true;
            qrButtonElement.Rotation = 0;
            qrButtonElement.IsVisible = Settings.Instance.UseQrCode;
          
            if (updatePreview)
            {
                qrButtonElement.UpdatePreview();
                qrButtonElement.UpdateIconPreview();

            }

            return qrButtonElement;


        }

        /// <summary>
        /// Same find-or-create and reset, with visibility taken from the print button setting.
        /// </summary>
        public SharingPrintButtonElement ResetSharingPrintButton(int width, int height, bool updatePreview, Action<IElement> addElementAction)
        {

            var printButtonElement = GetFirstElementOfTypeOrDefault<SharingPrintButtonElement>();
            if (printButtonElement == null)
            {
                printButtonElement = new SharingPrintButtonElement();
                addElementAction(printButtonElement);

            }

            printButtonElement.IsDefaultStyleEnabled = true;

            printButtonElement.Width = width;
            printButtonElement.Height = height;
            printButtonElement.KeepAspect = true;
            printButtonElement.Rotation = 0;
            printButtonElement.IsVisible = Settings.Instance.PrintButtonVisible;




            if (updatePreview)
            {
                printButtonElement.UpdatePreview();
                printButtonElement.UpdateIconPreview();

            }

            return printButtonElement;


        }

        /// <summary>
        /// Same find-or-create and reset, with visibility taken from the WhatsApp sharing setting.
        /// </summary>
        public SharingWhatsAppButtonElement ResetSharingWhatsAppButton(int width, int height, bool updatePreview, Action<IElement> addElementAction)
        {
            var whatsAppButtonElement = GetFirstElementOfTypeOrDefault<SharingWhatsAppButtonElement>();
            if (whatsAppButtonElement == null)
            {
                whatsAppButtonElement = new SharingWhatsAppButtonElement();
                addElementAction(whatsAppButtonElement);

            }
            whatsAppButtonElement.IsDefaultStyleEnabled = true;
            whatsAppButtonElement.Width = width;
            whatsAppButtonElement.Height = height;
            whatsAppButtonElement.KeepAspect = true;
            whatsAppButtonElement.Rotation = 0;
            whatsAppButtonElement.IsVisible = Settings.Instance.IsWhatsAppSharingEnabled;

            if (updatePreview)
            {
                whatsAppButtonElement.UpdatePreview();
                whatsAppButtonElement.UpdateIconPreview();
            }

            return whatsAppButtonElement;

        }

        /// <summary>
        /// Removes only the first scan-to-pay QR code element. The removal goes through Elements,
        /// so it is recorded for undo when enabled.
        /// </summary>
        public void DeleteScanToPayQRCodeButton()
        {
            var scanToPayQrCodeButtonElement = GetFirstElementOfTypeOrDefault<ScanToPayQRCodeElement>();

            if (scanToPayQrCodeButtonElement != null)
            {
                Elements.Remove(scanToPayQrCodeButtonElement);
            }

        }

        /// <summary>
        /// Finds or creates the scan-to-pay QR code element, then resets it. It gets its default
        /// size, a top of 45, horizontal centring, fixed colours, the default font and visibility.
        /// </summary>
        public ScanToPayQRCodeElement ResetSharingScanToPayQRCodeButton(bool updatePreview, Action<IElement> addElementAction, bool useLastSavedPositionAndStyle)
        {
            var scanToPayQrCodeButtonElement =
                GetFirstElementOfTypeOrDefault<ScanToPayQRCodeElement>();

            if (scanToPayQrCodeButtonElement == null)
            {
                scanToPayQrCodeButtonElement = new ScanToPayQRCodeElement();
                addElementAction(scanToPayQrCodeButtonElement);

            }

            int width = scanToPayQrCodeButtonElement.DefaultWidth;
            int height = scanToPayQrCodeButtonElement.DefaultHeight;

            scanToPayQrCodeButtonElement.Width = width;
            scanToPayQrCodeButtonElement.Height = height;

            int defaultTop = 45;
            // Centres the element on the canvas. With Width 1080 and a 400-wide element, Left =
            // 540 - 200 = 340. Math.Round uses banker's rounding, so a result of 340.5 becomes
            // 340.
            int defaultLeft = (int)Math.Round((Width / 2d) - (scanToPayQrCodeButtonElement.Width / 2d));

            scanToPayQrCodeButtonElement.Top = defaultTop;
            scanToPayQrCodeButtonElement.Left = defaultLeft;


            scanToPayQrCodeButtonElement.KeepAspect = true;
            scanToPayQrCodeButtonElement.Rotation = 0;
            scanToPayQrCodeButtonElement.FontColor = "White";
            scanToPayQrCodeButtonElement.BackgroundColor ="#131313";
            scanToPayQrCodeButtonElement.SetDefaultFontProperties();


            scanToPayQrCodeButtonElement.IsVisible = true;

            // Saved XML in the payment settings is loaded after the defaults, so whatever it
            // contains overrides them; an empty setting keeps the defaults. LoadXml throws if the
            // stored text is not well-formed XML.
            if (useLastSavedPositionAndStyle && !string.IsNullOrEmpty(Settings.Instance.Payments.ScanToPayQRCodeElementOuterXml))
            {
                var doc = new XmlDocument();
                doc.LoadXml(Settings.Instance.Payments.ScanToPayQRCodeElementOuterXml);

                scanToPayQrCodeButtonElement.Load(doc.DocumentElement);
            }
            if (updatePreview)
            {
                scanToPayQrCodeButtonElement.UpdatePreview();
            }

            return scanToPayQrCodeButtonElement;



        }


        /// <summary>
        /// Performs the same reset as ResetSharingScanToPayQRCodeButton, step for step, on the same
        /// element type.
        /// </summary>
        public ScanToPayQRCodeElement ResetStartScanToPayQRCodeButton(bool updatePreview, Action<IElement> addElementAction, bool useLastSavedPositionAndStyle)
        {
            var scanToPayQrCodeButtonElement =
                GetFirstElementOfTypeOrDefault<ScanToPayQRCodeElement>();

            if (scanToPayQrCodeButtonElement == null)
            {
                scanToPayQrCodeButtonElement = new ScanToPayQRCodeElement();
                addElementAction(scanToPayQrCodeButtonElement);

            }

            int width = scanToPayQrCodeButtonElement.DefaultWidth;
            int height = scanToPayQrCodeButtonElement.DefaultHeight;

            scanToPayQrCodeButtonElement.Width = width;
            scanToPayQrCodeButtonElement.Height = height;

            int defaultTop = 45;
            int defaultLeft = (int)Math.Round((Width / 2d) - (scanToPayQrCodeButtonElement.Width / 2d));

            scanToPayQrCodeButtonElement.Top = defaultTop;
            scanToPayQrCodeButtonElement.Left = defaultLeft;

            scanToPayQrCodeButtonElement.KeepAspect = true;
            scanToPayQrCodeButtonElement.Rotation = 0;
            scanToPayQrCodeButtonElement.FontColor = "White";
            scanToPayQrCodeButtonElement.BackgroundColor = "#131313";
            scanToPayQrCodeButtonElement.SetDefaultFontProperties();


            scanToPayQrCodeButtonElement.IsVisible = true;

            if (useLastSavedPositionAndStyle && !string.IsNullOrEmpty(Settings.Instance.Payments.ScanToPayQRCodeElementOuterXml))
            {
                var doc = new XmlDocument();
                doc.LoadXml(Settings.Instance.Payments.ScanToPayQRCodeElementOuterXml);

                scanToPayQrCodeButtonElement.Load(doc.DocumentElement);
            }

            if (updatePreview)
            {
                scanToPayQrCodeButtonElement.UpdatePreview();
            }

            return scanToPayQrCodeButtonElement;
        }

        /// <summary>
        /// Fixes the order in which buttons are stacked or lined up: email, SMS, QR scan, WhatsApp,
        /// print. Layout follows this list, not the order in which the buttons were reset.
        /// </summary>
        private List<SharingButtonElement> BuildSharingButtonsListInOrder(SharingButtonElement emailButton,
          SharingButtonElement smsButton, SharingButtonElement scanQRButton, SharingButtonElement whatsAppButton, SharingButtonElement printButton)
        {
            return new List<SharingButtonElement>
            {
                emailButton,smsButton,scanQRButton,whatsAppButton,printButton
            };
        }

        /// <summary>
        /// Stacks the five sharing buttons in one column near the right edge, centred vertically.
        /// All get the labelled width, and the gap to the right edge is 14 in landscape and 40
        /// otherwise. For example, with Width 1920 in landscape and button width w, Left = 1906 -
        /// w.
        /// </summary>
        private void ArrangeSharingButtonsAtRight(bool updatePreview, Action<IElement> addElementAndDontSelectItAction)
        {
            int left = Orientation == OrientationLandscape ? Width - 14 - SharingButtonElement.SharingButtonsWithTextWidth : Width - 40 - SharingButtonElement.SharingButtonsWithTextWidth;
            var emailButton = ResetSharingEmailButton(SharingButtonElement.SharingButtonsWithTextWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            emailButton.Left = left;

            var smsButton = ResetSharingSMSButton(SharingButtonElement.SharingButtonsWithTextWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            smsButton.Left = left;

            var qrButton = ResetSharingScanQRButton(SharingButtonElement.SharingButtonsWithTextWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            qrButton.Left = left;

            var printButton = ResetSharingPrintButton(SharingButtonElement.SharingButtonsWithTextWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            printButton.Left = left;

            var whatsAppButton = ResetSharingWhatsAppButton(SharingButtonElement.SharingButtonsWithTextWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            whatsAppButton.Left = left;

            // The total counts 162 per visible SharingButtonElement in Elements. For example,
            // Height 1080 with three visible gives 486, so the first top is 540 - 243 = 297 and
            // the visible buttons land at 297, 459 and 621.
            int totalHeight = Elements.Where(e => e is SharingButtonElement && e.IsVisible).Count() * 162;

            int top = (int)Math.Round((Height / 2d) - (totalHeight / 2d));

            var buttons = BuildSharingButtonsListInOrder(emailButton, smsButton, qrButton, whatsAppButton, printButton);
            for (int i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                button.Top = top;
                // Hidden buttons get the current top but do not advance it, so each one shares its
                // position with the next visible button.
                if (button.IsVisible)
                {
                    top += 162;
                }

            }

        }

        /// <summary>
        /// Lines the five buttons up in one row at the given top, centred horizontally. Button
        /// width is the labelled or unlabelled width depending on SharingShowLabels, and each
        /// visible button takes that width plus 45.
        /// </summary>
        private void ArrangeSharingButtonsHorizontally(int sharingButtonsTop, bool updatePreview, Action<IElement> addElementAndDontSelectItAction)
        {

            var buttonWidth = Settings.Instance.SharingShowLabels ? SharingButtonElement.SharingButtonsWithTextWidth : SharingButtonElement.SharingButtonsWithoutTextWidth;

            var emailButton = ResetSharingEmailButton(buttonWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            emailButton.Top = sharingButtonsTop;


            var smsButton = ResetSharingSMSButton(buttonWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            smsButton.Top = sharingButtonsTop;

            var qrButton = ResetSharingScanQRButton(buttonWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            qrButton.Top = sharingButtonsTop;

            var printButton = ResetSharingPrintButton(buttonWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            printButton.Top = sharingButtonsTop;

            var whatsAppButton = ResetSharingWhatsAppButton(buttonWidth, SharingButtonElement.SharingButtonsHeight, updatePreview, addElementAndDontSelectItAction);
            whatsAppButton.Top = sharingButtonsTop;

            int totalWidth = Elements.Where(e => e is SharingButtonElement && e.IsVisible) .Count() * (buttonWidth + 45);

            // For example, Width 1920, button width 200 and three visible buttons give a total of
            // 735. Left starts at Math.Round(960 - 367.5), which is Math.Round(592.5) = 592 under
            // banker's rounding, and the next visible buttons follow at 837 and 1082.
            int left = (int)Math.Round((Width / 2d) - (totalWidth / 2d));
            var buttons = BuildSharingButtonsListInOrder(emailButton, smsButton, qrButton, whatsAppButton, printButton);
            for (int i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                button.Left = left;
                // Hidden buttons take the current Left without advancing it, so they overlap the
                // next visible button.
                if (button.IsVisible)
                {
                    left += buttonWidth + 45;
                }

            }

        }



        /// <summary>
        /// SharingButtonLocation 2 puts the row at the top, 1 at the bottom and 0 in a column on
        /// the right. Any other value leaves the buttons as they are.
        /// </summary>
        public void ArrangeSharingButtonsBasedOnLocation(bool updatePreview, Action<IElement> addElementAndDontSelectItAction)
        {
            switch (Settings.Instance.SharingButtonLocation)
            {
                case 2:
                    ArrangeSharingButtonsAtTop(updatePreview, addElementAndDontSelectItAction);
                    break;
                case 1:
                    ArrangeSharingButtonsAtBottom(updatePreview, addElementAndDontSelectItAction);
                    break;
                case 0:
                    ArrangeSharingButtonsAtRight(updatePreview, addElementAndDontSelectItAction);
                    break;
            }
        }

        private void ArrangeSharingButtonsAtTop(bool updatePreview, Action<IElement> addElementAndDontSelectItAction)
        {
            // The top row sits 14 below the upper edge.
            ArrangeSharingButtonsHorizontally(14, updatePreview, addElementAndDontSelectItAction);

        }
        private void ArrangeSharingButtonsAtBottom(bool updatePreview, Action<IElement> addElementAndDontSelectItAction)
        {
            // The bottom row sits 14 above the lower edge. With Height 1080, its top is 1080 minus
            // the button height minus 14.
            ArrangeSharingButtonsHorizontally(Height - SharingButtonElement.SharingButtonsHeight - 14, updatePreview, addElementAndDontSelectItAction);
        }

        /// <summary>
        /// Pulls each element so its top-left corner is not negative and its midpoint does not pass
        /// the right or bottom edge, so up to half of an element may still hang off those edges.
        /// For example, with Width 1000, an element 300 wide at Left 900 gives 900 + 150 &gt; 1000,
        /// so Left becomes 850. Half sizes use integer division, and since the edge rule runs last,
        /// an element more than twice the canvas width ends with a negative Left.
        /// </summary>
        public void BringOutOfBoundsElementsInsideCanvas()
        {
            if (Elements == null)
            {
                return;
            }

            // The foreach casts each element to BaseElement.
            foreach (BaseElement element in Elements)
            {
                if (element.Top < 0)
                {
                    element.Top = 0;
                }
                if (element.Left < 0)
                {
                    element.Left = 0;
                }
                if (element.Left + element.Width / 2 > Width)
                {
                    element.Left = Width - element.Width / 2;
                }

                if (element.Top + element.Height / 2 > Height)
                {
                    element.Top = Height - element.Height / 2;
                }

            }
        }

        /// <summary>
        /// Makes each element fit fully inside the canvas. Its size is cut to the canvas but never
        /// below the element's minimum, with a negative minimum counting as 0, and then Left and
        /// Top are clamped. For example, on an 800 by 600 canvas an element 1000 by 200 at Left -50
        /// and Top 500 becomes width 800, Left 0 and Top 400.
        /// </summary>
        public void ShrinkAndClampElementsToCanvas()
        {
            if (Elements == null)
            {
                return;
            }

            foreach (BaseElement element in Elements)
            {
                int minWidth = Math.Max(element.MinWidth, 0);
                int minHeight = Math.Max(element.MinHeight, 0);

                // A minimum larger than the canvas wins and leaves the element larger than the
                // canvas. maxLeft and maxTop are then floored at 0, so Math.Clamp never gets a
                // maximum below its minimum, which would throw.
                int clampedWidth = Math.Max(Math.Min(element.Width, Width), minWidth);
                int clampedHeight = Math.Max(Math.Min(element.Height, Height), minHeight);

                // Each property is set only when its value differs, so elements that already fit
                // see no setter call at all.
                if (clampedWidth != element.Width)
                {
                    element.Width = clampedWidth;
                }

                if (clampedHeight != element.Height)
                {
                    element.Height = clampedHeight;
                }

                int maxLeft = Math.Max(0, Width - clampedWidth);
                int maxTop = Math.Max(0, Height - clampedHeight);

                int clampedLeft = Math.Clamp(element.Left, 0, maxLeft);
                int clampedTop = Math.Clamp(element.Top, 0, maxTop);

                if (clampedLeft != element.Left)
                {
                    element.Left = clampedLeft;
                }

                if (clampedTop != element.Top)
                {
                    element.Top = clampedTop;
                }
            }
        }
        public Action OpenPaymentSettingsAction
        {
            get { return _openPaymentSettingsAction; }
            set
            {
                _openPaymentSettingsAction = value;

            }
        }

        /// <summary>
        /// Event-scoped folder, built from the event id, this template's Id and the booth asset
        /// type of its Type.
        /// </summary>
        public string GetTemplateFolder(string eventId)
        {
            BoothAssetTypeEnum boothAssetType = GetBoothAssetTypeForScreenTemplateType();
            return ScreenTemplateManager.GetScreenTemplateFolderForId(eventId, Id, boothAssetType);
        }
        public string GetTemplateFullPath(string eventId)
        {
            return GetTemplateFullPathForTemplateFolder(GetTemplateFolder(eventId));
        }

        /// <summary>
        /// Joins the template XML file name to the given folder; GetTemplateFullPath passes it the
        /// event-scoped folder.
        /// </summary>
        public static string GetTemplateFullPathForTemplateFolder(string templateFolder)
        {
            return Path.Combine(templateFolder, TemplateXmlFileName);
        }



        /// <summary>
        /// Builds a theme template with the canvas size as invariant strings, the template Id as
        /// its name, and one layer per element in collection order.
        /// </summary>
        public Helpers.Classes.EventPreferences.LBThemeTemplate ConvertToThemeTemplate(Settings settings)
        {
            var lbTheme = new Helpers.Classes.EventPreferences.LBThemeTemplate
            {
                Width = Width.ToString(CultureInfo.InvariantCulture),
                Height = Height.ToString(CultureInfo.InvariantCulture),
                Name = this.Id,
                Layers = new List<Helpers.Classes.EventPreferences.LBLayer>()
            };

            foreach (var iElement in Elements)
            {
                // This check reads the global Settings.Instance, while the button texts below come
                // from the settings argument.
                if (iElement is GuestQRCodeElement && !Settings.Instance.IsBoothGuestControlEnabled)
                {
                    continue; // skip the GuestQRCode element if guest control is disabled
                }

                var layer = iElement.ConvertToLBLayer();
                // Start buttons are recognised by layer name, and their text is replaced with the
                // matching label from the given settings. Other layers keep the text their element
                // produced.
                switch (layer.Name)
                {
                    // map button names to the button texts that are set in the Experience page.
                    case "Photo":
                        layer.Text = settings.TextPrintOnly;
                        break;
                    case "GIF":
                        layer.Text = settings.TextGIF;
                        break;
                    case "Boomerang":
                        layer.Text = settings.TextSlowMoOr360;
                        break;
                    case "Video":
                        layer.Text = settings.TextVideo;
                        break;
                }

                lbTheme.Layers.Add(layer);
            }

            return lbTheme;
        }

        // I need this method for Themes because Themes can include extra start experience buttons that do not have 
        // corresponding enabled experiences.
        // We are making Themes not be able to say whether or not experiences are enabled/disabled.
        // Themes now only have access to whether or not buttons are visible.
        // So visible but not enabled Buttons represend graphics that will look like non-Disabled experiences but will
        // not trigger anything because they won't have a User Interface touch area.
        public void AddElementsFromThemeTemplate(Helpers.Classes.EventPreferences.LBThemeTemplate themeTemplate, bool doesBackgroundHaveToFillStartScreen, Helpers.Classes.EventPreferences.LBBoothMode boothMode = null)
        {
            // Layer types accepted as node names unchanged. Any other type not handled by the
            // switch leaves nodeName empty and the layer is skipped.
            var customElementTypes = new List<string>()
            {
                "BrowseButton",
                "Ellipse",
                "GuestQRCode",
                "Line",
                "Rectangle",
                "ScanToPayQRCode",
                "Star",
                "StartLiveView",
                "UnlockButton",
                "UserDataElement"
            };
            // Layers are read in ascending numeric OrderIndex, and AddElement gives each next one
            // a higher ZIndex, so theme order becomes stacking order when existing values run from
            // 0. A non-numeric OrderIndex makes int.Parse throw.
            foreach (var lbtLayer in themeTemplate.Layers.OrderBy(l => int.Parse(l.OrderIndex, CultureInfo.InvariantCulture)))
            {
                string nodeName = string.Empty;
                // Only the GIF, Boomerang and Video buttons can be marked unsupported, and only
                // when a boothMode is given. Their element is still created and added, but hidden.
                bool isButtonSupported = true;
                switch (lbtLayer.Type)
                {
                    case "Button":
                        // Button names outside this list leave nodeName empty, so no element is
                        // created for them.
                        switch (lbtLayer.Name)
                        {
                            case "browse":
                                nodeName = "BrowseButton";
                                break;
                            case "Photo":
                                nodeName = "StartPrintSessionButton";
                                break;
                            case "GIF":
                                nodeName = "StartGIFSessionButton";
                                if (boothMode != null && !boothMode.Gif)
                                {
                                    isButtonSupported = false;
                                }
                                break;

                            case "Boomerang":
                                nodeName = "StartBoomerangSessionButton";
                                if (boothMode != null && !boothMode.IsBoomerang)
                                {
                                    isButtonSupported = false;
                                }
                                break;

                            case "Video":
                                nodeName = "StartVideoSessionButton";
                                if (boothMode != null && !boothMode.IsVideo)
                                {
                                    isButtonSupported = false;
                                }
                                break;

                        }

                        break;
                    case "Image":
                        if (lbtLayer.Name== "background")
                        {
                            // A background that has to fill the screen is loaded without a locked
                            // aspect ratio. The change is written into the caller's layer object
                            // before the element reads it.
                            lbtLayer.KeepAspect = !doesBackgroundHaveToFillStartScreen;
                            nodeName = BaseElement.NodeNameForBackgroundImage;

                        }
                        else
                        {
                            nodeName = BaseElement.NodeNameForImage;
                        }
                       
                        break;

                    case "Text":
                        nodeName = BaseElement.NodeNameForText;
                       
                        break;
                    default:
                        if (customElementTypes.Contains(lbtLayer.Type))
                        {
                            nodeName = lbtLayer.Type;
                        }
                        break;
                }

                if (!string.IsNullOrEmpty(nodeName) )
                {
                    // The manager creates the element type for the node name, and LoadFromLayer
                    // copies the layer's own values into it. Visibility is forced off only
                    // afterwards, so an unsupported button stays hidden whatever the layer says.
                    var element = ScreenTemplateManager.CreateElementInstance(nodeName);
                    element.LoadFromLayer(lbtLayer);

                    if (!isButtonSupported)
                    {
                        element.IsVisible = false;
                    }

                    AddElement(element);

                    switch (element.NodeName)
                    {
                        case BaseElement.NodeNameForImage:
                        case BaseElement.NodeNameForBackgroundImage:
                            var imageTemplateElement = (element as ImageElement);
                            // The layer's image URI is reduced to an event asset id. The id is
                            // marked generated only when it is non-empty and
                            // DoesAssetIdNeedToBeGenerated returns false for the URI. Save then
                            // uses it directly as a mail destination name instead of building a
                            // new one.
                            var eventAssetId = Helpers.Classes.EventPreferences.LBEventPreferences.GetEventAssetIdFromUri(lbtLayer.ImagePath);
                            imageTemplateElement.ImagePath = eventAssetId;

                            if (!string.IsNullOrEmpty(eventAssetId))
                            {
                                imageTemplateElement.IsImageAssetIdGenerated = !imageTemplateElement.DoesAssetIdNeedToBeGenerated(lbtLayer.ImagePath);
                            }

                            break;

                            // StartExperienceButtons

                        case BaseElement.NodeNameForStartBoomerangSessionButton:
                        case BaseElement.NodeNameForStartGIFSessionButton:
                        case BaseElement.NodeNameForStartVideoSessionButton:
                        // Start buttons count as having a generated id whenever the ImagePath
                        // loaded from the layer is non-empty.
                        case BaseElement.NodeNameForStartPrintSessionButton:
                            (element as StartSessionButtonElement).IsImageAssetIdGenerated = !string.IsNullOrEmpty((element as StartSessionButtonElement).ImagePath);

                            break;

                        case BaseElement.NodeNameForText:
                            // For text elements, the image path is taken from the layer's URI in
                            // the same way as for images, but no generated-id flag is set.
                            var textTemplateElement = (element as TextElement);
                            var textEventAssetId = Helpers.Classes.EventPreferences.LBEventPreferences.GetEventAssetIdFromUri(lbtLayer.ImagePath);
                            textTemplateElement.ImagePath = textEventAssetId;
                            textTemplateElement.WasUserTextInitialized = true;
                            break;
                    }

                    if (element.NodeName == BaseElement.NodeNameForImage || element.NodeName == BaseElement.NodeNameForBackgroundImage)
                    {
                         var imageTemplateElement = (element as ImageElement);
                         var eventAssetId = Helpers.Classes.EventPreferences.LBEventPreferences.GetEventAssetIdFromUri(lbtLayer.ImagePath);
                         imageTemplateElement.ImagePath = eventAssetId;

                         if (!string.IsNullOrEmpty(eventAssetId))
                         {
                             imageTemplateElement.IsImageAssetIdGenerated = !imageTemplateElement.DoesAssetIdNeedToBeGenerated(lbtLayer.ImagePath);
                         }
                    }
                    else if (element.NodeName == BaseElement.NodeNameForText)
                    {
                        var textTemplateElement = (element as TextElement);
                        var textEventAssetId = Helpers.Classes.EventPreferences.LBEventPreferences.GetEventAssetIdFromUri(lbtLayer.ImagePath);
                        textTemplateElement.ImagePath = textEventAssetId;

                    }
                }



            }
         
        }
    }
}
