/*
 * Declares the handler signature for events that carry GlobalLogEventArgs from a sender.
 */
namespace Bradeto
{
    public delegate void GlobalLogEventHandler(object sender, GlobalLogEventArgs e);
}
