/*
 * Contract that hands out an IUserAttentionRequired item through GetAny.
 */
namespace Bradeto
{
    public interface IUserInteractionProvider
    {
        IUserAttentionRequired GetAny();
    }
}
