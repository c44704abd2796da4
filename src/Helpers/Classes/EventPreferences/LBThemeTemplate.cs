using System.Collections.Generic;

namespace Helpers.Classes.EventPreferences
{
    /// <summary>
    /// A screen layout as a theme: its size and name as text, and its layers.
    /// </summary>
    public class LBThemeTemplate
    {
        public string Width { get; set; }
        public string Height { get; set; }
        public string Name { get; set; }
        public List<LBLayer> Layers { get; set; }
    }
}
