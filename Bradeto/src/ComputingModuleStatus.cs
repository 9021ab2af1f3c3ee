/*
 * Lists the states a computing module moves through, from Closed via opening and closing steps to
 * InError, plus the delegate for status-change events.
 */
using System;

namespace Bradeto
{
    public enum ComputingModuleStatus
    {
        Closed = 0,
        OpeningParents = 1,
        Opening = 2,
        Open = 3,
        ClosingChildren = 4,
        Closing = 5,
        InError = 6
    };
    public delegate void ComputingModuleStatusChangedEventHandler(Object Sender, ComputingModuleStatusChangedEventArgs evt);
}
