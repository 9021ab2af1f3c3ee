/*
 * Carries a module's status transition as event data, with the status before and after the change,
 * both fixed when the object is built.
 */
using System;

namespace Bradeto
{
    /// <summary>
    /// Status class as an event.
    /// </summary>
    public class ComputingModuleStatusChangedEventArgs : EventArgs
    {
        private ComputingModuleStatus _Previous;
        private ComputingModuleStatus _New;

        public ComputingModuleStatusChangedEventArgs (ComputingModuleStatus aPrevious, ComputingModuleStatus aNew)
        {
            _Previous = aPrevious;
            _New = aNew;
        }

        public ComputingModuleStatus Previous
        {
            get { return _Previous; }
        }

        public ComputingModuleStatus New
        {
            get { return _New; }
        }

        public override string ToString()
        {
            // string.Concat converts each status to text, so statuses A and B render as "A->B".
            return string.Concat(_Previous, "->", _New);
        }
    }
}
