using System;
using System.IO;
using dslrBooth.Core.Template;
using Helpers.Classes;
using Helpers.Enums;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Where screen templates are kept, and the element class of each node name of a screen
    /// template or theme.
    /// </summary>
    public static class ScreenTemplateManager
    {
        /// <summary>
        /// The folder of the user's own (version 7) screen template with this id, among the
        /// templates of its screen kind.
        /// </summary>
        public static string GetScreenTemplateV7FolderForId(string id, BoothAssetTypeEnum boothAssetType)
        {
            return Path.Combine(AppDirectories.ScreenTemplatesV7, boothAssetType.ToString(), id);
        }

        /// <summary>
        /// The folder of the event's screen template with this id, among the event's templates of
        /// its screen kind.
        /// </summary>
        public static string GetScreenTemplateFolderForId(string eventId, string id, BoothAssetTypeEnum boothAssetType)
        {
            return Path.Combine(AppDirectories.ScreenTemplates, eventId, boothAssetType.ToString(), id);
        }

        /// <summary>
        /// A new element of the class that the node name stands for; an unknown name throws.
        /// </summary>
        public static IElement CreateElementInstance(string nodeName)
        {
            return nodeName switch
            {
                BaseElement.NodeNameForBackgroundImage => new BackgroundImageElement(),
                BaseElement.NodeNameForBrowseButton => new BrowseButtonElement(),
                BaseElement.NodeNameForEllipse => new EllipseElement(),
                BaseElement.NodeNameForGuestQRCode => new GuestQRCodeElement(),
                BaseElement.NodeNameForImage => new ImageElement(),
                BaseElement.NodeNameForLine => new LineElement(),
                BaseElement.NodeNameForPhoto => new PhotoElement(),
                BaseElement.NodeNameForQrCode => new QrCodeElement(),
                BaseElement.NodeNameForRectangle => new RectangleElement(),
                BaseElement.NodeNameForScanToPayQRCode => new ScanToPayQRCodeElement(),
                BaseElement.NodeNameForSharingBackButton => new SharingBackButtonElement(),
                BaseElement.NodeNameForSharingDoneButton => new SharingDoneButtonElement(),
                BaseElement.NodeNameForSharingEmailButton => new SharingEmailButtonElement(),
                BaseElement.NodeNameForSharingFinalPhotoVideo => new SharingFinalPhotoVideoElement(),
                BaseElement.NodeNameForSharingOriginals => new SharingOriginalsElement(),
                BaseElement.NodeNameForSharingPhotos => new SessionGalleryButtonElement(),
                BaseElement.NodeNameForSharingPrintButton => new SharingPrintButtonElement(),
                BaseElement.NodeNameForSharingQRCode => new SharingQRCodeElement(),
                BaseElement.NodeNameForSharingRetakeButton => new SharingRetakeButtonElement(),
                BaseElement.NodeNameForSharingScanQRButton => new SharingScanQRButtonElement(),
                BaseElement.NodeNameForSharingSMSButton => new SharingSMSButtonElement(),
                BaseElement.NodeNameForSharingWhatsAppButton => new SharingWhatsAppButtonElement(),
                BaseElement.NodeNameForStar => new StarElement(),
                BaseElement.NodeNameForStartBoomerangSessionButton => new StartBoomerangSessionButtonElement(),
                BaseElement.NodeNameForStartGIFSessionButton => new StartGIFSessionButtonElement(),
                BaseElement.NodeNameForStartLiveView => new StartLiveViewElement(),
                BaseElement.NodeNameForStartPrintSessionButton => new StartPrintSessionButtonElement(),
                BaseElement.NodeNameForStartVideoSessionButton => new StartVideoSessionButtonElement(),
                BaseElement.NodeNameForText => new TextElement(),
                BaseElement.NodeNameForUnlockButton => new UnlockButtonElement(),
                BaseElement.NodeNameForUserDataElement => new UserDataElement(),
                _ => throw new ArgumentException("No screen element has the node name " + nodeName, nameof(nodeName))
            };
        }
    }
}
