namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// The screen a screen template designs; it picks the template's asset types and folder.
    /// </summary>
    public enum ScreenTemplateType
    {
        Greeting,
        Eventable,
        Mail
    }
}
