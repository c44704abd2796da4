namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// What an element uses of the layout it is placed on: its size (to keep the element inside),
    /// whether changes are recorded for undo, and the change notification for the whole layout.
    /// </summary>
    public interface ITemplate
    {
        int Width { get; }

        int Height { get; }

        bool IsUndoServiceRequired { get; }

        void NotifyPropertyChanged(string propertyName);
    }
}
