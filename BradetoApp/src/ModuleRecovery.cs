/*
 * A recovery strategy names the module and failure types it handles, the procedure to run and its
 * timing; a ModuleRecoveryAttempt counts what one strategy has done for one module. With the
 * defaults and a failure detected at t=0, the first attempt runs at the first call at or after 5
 * s. Each later attempt comes at least 5 s after the previous one, and NextAttempt stops after 5
 * in total. The record may be forgotten 5 minutes after the last attempt. ModuleRecoveryHistory
 * calls these methods and owns the records.
 */
using System;
using Bradeto;

namespace Bradeto.App
{
    public delegate void ModuleRecoveryProcedure(ComputingModule aModule);

    public class ModuleRecoveryStrategy
    {
        private Type _ModuleType;
        private Type _ErrorType;
        private ModuleRecoveryProcedure _Procedure;

        private int _MaxAttempts;
        private TimeSpan _FirstDelay;
        private TimeSpan _NextDelay;
        private TimeSpan _RecoveryDelay;

        public ModuleRecoveryStrategy(Type aModuleType, Type aErrorType, ModuleRecoveryProcedure aProcedure)
        {
            _ModuleType = aModuleType;
            _ErrorType = aErrorType;
            _Procedure = aProcedure;
            _MaxAttempts = 5;
            _FirstDelay = 5.Seconds();
            _NextDelay = 5.Seconds();
            _RecoveryDelay = 5.Minutes();
        }

        public ModuleRecoveryStrategy(Type aModuleType, ModuleRecoveryProcedure aProcedure)
            : this(aModuleType, typeof(Exception), aProcedure)
        {
        }

        public int MaxAttempts
        {
            get { return _MaxAttempts; }
            set { _MaxAttempts = value; }
        }

        public ModuleRecoveryStrategy WithMaxAttempts(int aMaxAttempts)
        {
            this.MaxAttempts = aMaxAttempts;
            return this;
        }

        public TimeSpan FirstDelay
        {
            get { return _FirstDelay; }
            set { _FirstDelay = value; }
        }

        public TimeSpan NextDelay
        {
            get { return _NextDelay; }
            set { _NextDelay = value; }
        }

        public TimeSpan RecoveryDelay
        {
            get { return _RecoveryDelay; }
            set { _RecoveryDelay = value; }
        }

        public bool AppliesTo(ComputingModule aModule)
        {
            // A module or failure type matches when it is the given type or derives from it, so
            // typeof(Exception) matches every failure.
            return aModule.GetType().IsClassOrSubclassOf(_ModuleType)
                && aModule.Failure.GetType().IsClassOrSubclassOf(_ErrorType);
        }

        internal Boolean FirstAttempt(ComputingModule aModule, ModuleRecoveryHistory aHistory)
        {
            // Nothing runs until FirstDelay has passed since the history detected the failure;
            // false tells the history that no attempt was made.
            if (_FirstDelay.ElapsedSince(aHistory.FailureDetection))
            {
                PerformAttempt(aModule);
                return true;
            }
            else
            {
                return false;
            }
        }
        
        internal Boolean NextAttempt(ComputingModule aModule, ModuleRecoveryAttempt aAttempt)
        {

            // TotalAttempts includes the first attempt: with MaxAttempts 5 the check passes at 1
            // through 4, giving five attempts.
            if (aAttempt.TotalAttempts < _MaxAttempts && _NextDelay.ElapsedSince(aAttempt.LastAttempted))
            {
                PerformAttempt(aModule);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void PerformAttempt(ComputingModule aModule)
        {
            try
            {
                // A procedure that throws marks the module failed with the new exception, and the
                // attempt still counts as made.
                _Procedure(aModule);
            }
            catch (Exception exception)
            {
                aModule.DeclareFailed(exception);
            }
        }
    }

    public class ModuleRecoveryAttempt
    {
        private int _TotalAttempts;
        private DateTime _FirstAttempted;
        private DateTime _LastAttempted;
        private ModuleRecoveryStrategy _Strategy;

        /// <summary>
        /// Created only after the first attempt has run, which is why the count starts at 1.
        /// </summary>
        internal ModuleRecoveryAttempt(ModuleRecoveryStrategy aStrategy)
        {
            _Strategy = aStrategy;
            _TotalAttempts = 1;
            _FirstAttempted = DateTime.Now;
            _LastAttempted = DateTime.Now;
        }

        internal Boolean MayForget()
        {
            // True once RecoveryDelay has passed since the last attempt.
            return _Strategy.RecoveryDelay.ElapsedSince(_LastAttempted);
        }

        public int TotalAttempts { get { return _TotalAttempts; } }
        public DateTime FirstAttempted { get { return _FirstAttempted; } }
        public DateTime LastAttempted { get { return _LastAttempted; } }

        internal void RecordNextAttempt()
        {
            _LastAttempted = DateTime.Now;
            _TotalAttempts += 1;
        }
    }

}
