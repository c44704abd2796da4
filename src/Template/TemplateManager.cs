using System.IO;
using Helpers.Classes;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Where print layouts are kept, and the release of their elements' resources.
    /// </summary>
    public static class TemplateManager
    {
        /// <summary>
        /// Drops the element's loaded pictures and its rendered preview; null is ignored.
        /// </summary>
        public static void FreeResources(IElement element)
        {
            if (element == null)
                return;
            element.FreeResources();
            if (element is BaseElement baseElement)
                baseElement.Preview = null;
        }

        /// <summary>
        /// The folder of the user's own (version 7) layout with this id.
        /// </summary>
        public static string GetTemplateV7FolderForId(string id)
        {
            return Path.Combine(AppDirectories.TemplatesV7, id);
        }

        /// <summary>
        /// The folder of the event's layout with this id, in the event's layout folder.
        /// </summary>
        public static string GetTemplateFolderForId(string eventId, string id)
        {
            return Path.Combine(AppDirectories.Templates, eventId, id);
        }
    }
}
