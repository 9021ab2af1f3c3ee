/*
 * A ComputingModule named "Master Module" whose open and close only declare the new state.
 */
namespace Bradeto
{
    public class MasterComputingModule : ComputingModule
    {
        public MasterComputingModule() : base("Master Module", true)
        {
        }

        protected override void DoOpen()
        {
            DeclareOpen();
        }

        protected override void DoClose()
        {
            DeclareClosed();
        }
    }
}
