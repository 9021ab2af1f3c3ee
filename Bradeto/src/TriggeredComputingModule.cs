/*
 * Debounces triggers into one delayed action for a polled module. Each Trigger moves the action
 * time to 10 seconds from now, but never past a deadline set one minute after the first trigger of
 * a burst. DoPoll runs the action once that time has been reached, and closing runs any pending
 * action before declaring the module closed.
 */
using System;

namespace Bradeto
{
    public abstract class TriggeredComputingModule : PolledComputingModule
    {
        TimeSpan _ActionDelay = 10.Seconds();
        TimeSpan _MaxActionDelay = 1.Minutes();
        bool _Important = false;
        DateTime _ActionTime;
        DateTime _ActionLastTime;

        protected abstract void ExecuteTriggeredAction();

        public void Trigger()
        {
            // MaxValue marks an empty schedule, so the first trigger of a burst sets the hard
            // deadline. For example, triggers every 5 seconds keep postponing the action, yet it
            // runs about 60 seconds after the first one.
            if (_ActionLastTime == DateTime.MaxValue)
            {
                _ActionLastTime = _MaxActionDelay.FromNow();
            }
            _ActionTime = _ActionDelay.FromNow();
            if (_ActionTime > _ActionLastTime)
            {
                _ActionTime = _ActionLastTime;
            }
            if (!IsOpen && _Important)
            {
                ClearSchedule();
                try
                {
                    ExecuteTriggeredAction();
                }
                catch (Exception e)
                {
                    this.DeclareFailed (e);
                }
            }
        }
        
        private void ClearSchedule()
        {
            _ActionTime = DateTime.MaxValue;
            _ActionLastTime = DateTime.MaxValue;
        }
        
        protected override void DoPoll()
        {
            if (DateTime.Now >= _ActionTime)
            {
                // The schedule is cleared before the action runs, so a Trigger raised during the
                // action starts a new burst.
                ClearSchedule();
                ExecuteTriggeredAction();
            }
        }
        
        protected override void DoOpen()
        {
            // Resets both times to MaxValue, which drops any triggers received before the module
            // opened.
            ClearSchedule();
            this.DeclareOpen();
        }

        protected override void DoClose()
        {
            // A pending action is run rather than lost when the module closes.
            if (_ActionTime != DateTime.MaxValue)
            {
                ExecuteTriggeredAction();
            }
            ClearSchedule();
            this.DeclareClosed();
        }
    }
}
