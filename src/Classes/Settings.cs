namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The booth's settings that this library reads, with their defaults.
    /// </summary>
    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        public PaymentSettings Payments { get; } = new PaymentSettings();

        /// <summary>
        /// The image laid over recorded videos; empty for none.
        /// </summary>
        public string VideoOverlay { get; set; } = string.Empty;

        public bool IsWhatsAppSharingEnabled { get; set; }
        public bool UseSms { get; set; }
        public bool UseEmail { get; set; } = true;
        public bool UseQrCode { get; set; } = true;
        public bool IsRetakeButtonEnabled { get; set; } = true;
        public bool SharingShowOriginals { get; set; }
        public bool IsPhotoModeEnabled { get; set; } = true;
        public bool IsOnlyGIF { get; set; }
        public bool IsSlowMoOr360ModeEnabled { get; set; }
        public bool IsVideo { get; set; }
        public bool PrintButtonVisible { get; set; } = true;
        public bool SharingShowLabels { get; set; } = true;

        /// <summary>
        /// Where the sharing buttons stand: 0 right, 1 bottom, 2 top.
        /// </summary>
        public int SharingButtonLocation { get; set; }

        public bool IsBoothGuestControlEnabled { get; set; }

        public string TextPrintOnly { get; set; } = "Print";
        public string TextGIF { get; set; } = "GIF";
        public string TextSlowMoOr360 { get; set; } = "Slow-mo";
        public string TextVideo { get; set; } = "Video";
        public string TextPhotos { get; set; } = "Photos";

        public string SharingButtonsFontFamily { get; set; } = "Segoe UI";
        public double SharingButtonsFontSize { get; set; } = 24;
        public string SharingButtonsFontStyle { get; set; } = "Normal";
    }

    /// <summary>
    /// The payment part of the settings.
    /// </summary>
    public class PaymentSettings
    {
        public bool ArePaymentsSuccessfullyConfigured { get; set; }
        public bool ArePaymentsEnabled { get; set; }

        /// <summary>
        /// The saved scan-to-pay QR code element of the screen designer, as XML; empty for none.
        /// </summary>
        public string ScanToPayQRCodeElementOuterXml { get; set; } = string.Empty;
    }
}
