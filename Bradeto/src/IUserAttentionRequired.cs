/*
 * An item with a short description that can be shown to the user or discarded.
 */
namespace Bradeto
{
    public interface IUserAttentionRequired
    {
        string ShortDescription { get; }

        void DisplayToUser();
        void Discard();
    }
}
