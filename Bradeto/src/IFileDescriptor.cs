namespace Bradeto
{
    /// <summary>
    /// One file of a directory listing, as IDirectoryDescriptor.Files gives them.
    /// </summary>
    public interface IFileDescriptor
    {
    }
}
