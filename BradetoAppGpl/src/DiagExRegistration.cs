/*
 * Starts the DiagnosticExplorer hosting service when the module opens and stops it when the module
 * closes, declaring each state only afterwards.
 */
using DiagnosticExplorer;

namespace Bradeto.App.Gpl
{
    public class DiagExRegistration : ComputingModule
    {
        #region Methods
        protected override void DoOpen()
        {
            DiagnosticHostingService.Start();
            DeclareOpen();
        }

        protected override void DoClose()
        {
            DiagnosticHostingService.Stop();
            DeclareClosed();
        }
        #endregion
    }
}
