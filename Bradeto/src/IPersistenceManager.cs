namespace Bradeto
{
    /// <summary>
    /// Stores persistent objects; a PersistentObject keeps the one it was last persisted with.
    /// </summary>
    public interface IPersistenceManager
    {
    }
}
