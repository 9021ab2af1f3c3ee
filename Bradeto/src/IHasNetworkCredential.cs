/*
 * Exposes resource, user and domain names as read-only strings and accepts a NetworkCredential
 * through SetCredential.
 */
using System.Net;

namespace Bradeto
{
    public interface IHasNetworkCredential
    {
        string ResourceName { get; }
        string UserName { get; }
        string Domain { get; }
        void SetCredential(NetworkCredential aCredential);
    }
}
