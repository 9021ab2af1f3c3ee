/*
 * A polled module that keeps listed modules running or stopped and drives failure recovery for the
 * master module's children. Each poll opens Closed auto-start modules and closes Open auto-stop
 * modules whose children are all idle. It then visits each child of the master: a failed child
 * gets a recovery attempt, and a healthy one loses its history once the history says it may be
 * forgotten. Histories are keyed by module and created only when a failure is first seen.
 */
using System.Collections.Generic;
using Bradeto;
using System.Diagnostics;

namespace Bradeto.App
{
    public class ModuleManager : PolledComputingModule
    {
        private Dictionary<ComputingModule, ModuleRecoveryHistory> _Histories
            = new Dictionary<ComputingModule, ModuleRecoveryHistory>();

        private List<ComputingModule> _AutoStartModules = new List<ComputingModule>();
        private List<ComputingModule> _AutoStopModules = new List<ComputingModule>();
        private List<ModuleRecoveryStrategy> _Strategies = new List<ModuleRecoveryStrategy>();

        /// <summary>
        /// The lists accept duplicates; Remove drops only the first match.
        /// </summary>
        public void AddAutoStartModule(ComputingModule aModule)
        {
            _AutoStartModules.Add(aModule);
        }

        public void RemoveAutoStartModule(ComputingModule aModule)
        {
            _AutoStartModules.Remove(aModule);
        }

        public void AddAutoStopModule(ComputingModule aModule)
        {
            _AutoStopModules.Add(aModule);
        }

        public void RemoveAutoStopModule(ComputingModule aModule)
        {
            _AutoStopModules.Remove(aModule);
        }

        public void AddStrategy(ModuleRecoveryStrategy aStrategy)
        {
            _Strategies.Add(aStrategy);
        }

        protected override void DoOpen()
        {
            DeclareOpen();
        }

        protected override void DoClose()
        {
            DeclareClosed();
        }
        
        public void AttemptRecovery(ComputingModule aModule)
        {
            Debug.Assert(aModule.IsFailed, "Attempted the recovery of a module that is not failed");
            // For a failed module AccessHistory always returns a history, creating one on the
            // first failure.
            ModuleRecoveryHistory history = AccessHistory(aModule);
            // Strategies are tried in the order they were added. The first one that runs an
            // attempt ends the loop, while a strategy still waiting for its delay lets later
            // strategies try.
            foreach (ModuleRecoveryStrategy strategy in _Strategies)
            {
                if (history.AttemptRecovery(strategy))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns null for a module that is neither tracked nor failed.
        /// </summary>
        private ModuleRecoveryHistory AccessHistory(ComputingModule aModule)
        {
            if (_Histories.ContainsKey(aModule))
            {
                return _Histories[aModule];
            }
            else if (aModule.IsFailed)
            {
                ModuleRecoveryHistory history = new ModuleRecoveryHistory(aModule);
                // The new history stamps the detection time from which each strategy's FirstDelay
                // counts.
                _Histories.Add(aModule, history);
                return history;
            }
            else
            {
                return null;
            }
        }

        protected override void DoPoll()
        {
            foreach (ComputingModule module in _AutoStartModules)
            {
                if (module.Status == ComputingModuleStatus.Closed)
                {
                    module.Open();
                }
            }
            foreach (ComputingModule module in _AutoStopModules)
            {
                if (module.Status == ComputingModuleStatus.Open && module.AllChildrenIdle)
                {
                    module.Close();
                }
            }
            // Only direct children of the master are checked for failure; the two lists may hold
            // any module.
            foreach (ComputingModule module in ComputingModule.MasterModule.Children)
            {
                if (module.IsFailed)
                {
                    AttemptRecovery(module);
                }
                else
                {
                    // A recovered module keeps its history until every attempt record has aged
                    // past RecoveryDelay, so a quick repeat failure continues the attempt counts.
                    // MayForget also prunes the aged records as it runs.
                    if (_Histories.ContainsKey(module) && _Histories[module].MayForget())
                    {
                        _Histories.Remove(module);
                    }
                }
            }
        }
    }
}
