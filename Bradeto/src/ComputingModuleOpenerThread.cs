/*
 * Opens a ComputingModule in the background: the payload runs the module's DoThreadOpen, and a
 * successful run reports the module open through DeclareOpen.
 */
namespace Bradeto
{
    class ComputingModuleOpenerThread : SynchronizedModuleThread
    {
        public ComputingModuleOpenerThread (ComputingModule aModule) : base (aModule)
        {
        }

        protected override void DoPayload()
        {
            this.Module.DoThreadOpen();
        }
        
        protected override void DoReportSuccess()
        {
            this.Module.DeclareOpen();
        }
    }
}
