namespace EldeLio.Models.InterfaceObjects
{
    /// <summary>
    /// Marks the import and export documents.
    /// </summary>
    public interface IIexDocument
    {
    }
}
