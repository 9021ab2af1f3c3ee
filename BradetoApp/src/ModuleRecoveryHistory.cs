/*
 * Tracks one failed module: when its failure was detected and, for each strategy, that strategy's
 * attempt record. AttemptRecovery returns true only when a strategy actually ran an attempt on
 * this call, which tells ModuleManager to stop trying further strategies. A strategy that does not
 * apply, or one still inside its delay, returns false.
 */
using System;
using System.Collections.Generic;
using Bradeto;

namespace Bradeto.App
{
    public class ModuleRecoveryHistory
    {

        private ComputingModule _Module;
        private DateTime _FailureDetection;

        private Dictionary<ModuleRecoveryStrategy, ModuleRecoveryAttempt>
            _Attempts = new Dictionary<ModuleRecoveryStrategy, ModuleRecoveryAttempt>();

        internal ModuleRecoveryHistory(ComputingModule aModule)
        {
            _Module = aModule;
            // The detection time is fixed when the history is made and kept for as long as the
            // history lives, even across a new failure.
            _FailureDetection = DateTime.Now;
        }

        public DateTime FailureDetection { get { return _FailureDetection; } }

        internal Boolean MayForget()
        {
            // Keys are collected first and removed afterwards, because a Dictionary cannot be
            // changed while it is being enumerated.
            List<ModuleRecoveryStrategy> removable = new List<ModuleRecoveryStrategy>();
            foreach (var attempt in _Attempts)
            {
                if (attempt.Value.MayForget())
                {
                    removable.Add(attempt.Key);
                }
            }
            foreach (ModuleRecoveryStrategy strategy in removable)
            {
                _Attempts.Remove(strategy);
            }
            // Returns true when no records are left, which also holds for a history that never
            // made an attempt.
            return _Attempts.Count == 0;
        }

        internal Boolean AttemptRecovery(ModuleRecoveryStrategy aStrategy)
        {
            if (!aStrategy.AppliesTo(_Module))
            {
                return false;
            }
            ModuleRecoveryAttempt attempt;
            if (!_Attempts.ContainsKey(aStrategy))
            {
                if (aStrategy.FirstAttempt(_Module, this))
                {
                    // The record is added only after FirstAttempt ran the procedure, so a strategy
                    // that is still waiting tries FirstAttempt again on the next call.
                    attempt = new ModuleRecoveryAttempt(aStrategy);
                    _Attempts.Add(aStrategy, attempt);
                    return true;
                }
            }
            else
            {
                attempt = _Attempts[aStrategy];
                if (aStrategy.NextAttempt(_Module, attempt))
                {
                    attempt.RecordNextAttempt();
                    return true;
                }
            }
            return false;

        }
    }
}
