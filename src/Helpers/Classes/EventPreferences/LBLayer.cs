namespace Helpers.Classes.EventPreferences
{
    /// <summary>
    /// One layer of a theme: an element's place, size, look and content as text, the way the
    /// event preferences store it (colours as #RRGGBB).
    /// </summary>
    public class LBLayer
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string LeftX { get; set; }
        public string TopY { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string OrderIndex { get; set; }
        public string Rotation { get; set; }
        public bool KeepAspect { get; set; }
        public int? Opacity { get; set; }

        public bool IsDropShadowEnabled { get; set; }
        public string ShadowColor { get; set; }
        public double ShadowAngle { get; set; }
        public double ShadowDistance { get; set; }
        public double ShadowSpread { get; set; }

        public string ImagePath { get; set; }
        public int StrokeWidth { get; set; }
        public string StrokeColor { get; set; }
        public string FillColor { get; set; }

        public string Text { get; set; }
        public string FontColor { get; set; }
        public string FontStyle { get; set; }
        public string FontSize { get; set; }
    }
}
