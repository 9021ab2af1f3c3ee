/*
 * Base class for modules that form a parent/child dependency graph and move through a shared
 * open/close state machine in step with each other. Every non-master module is made a child of one
 * process-wide master module, and AddParent and AddChild keep both sides of each link in sync
 * while refusing cycles. Open works upward: it puts the module in OpeningParents and opens its
 * parents. Close works downward: it puts the module in ClosingChildren and closes its children.
 * Each status change fires StatusChanged, and linked modules react through RecomputeStatus, which
 * moves on to Opening or Closing once parents are open or children idle, or fails the module when
 * a parent fails or goes idle. Subclasses do the real work in DoOpen and DoClose and report
 * completion with DeclareOpen or DeclareClosed, while requests made mid-transition are held in
 * flags and replayed once the module settles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Linq;

namespace Bradeto
{
    /// <summary>
    /// Status changes are driven synchronously: setting Status raises StatusChanged at once, so
    /// handlers in linked modules, and their own RecomputeStatus calls, run before the setter
    /// returns. Code that follows a status change must expect linked modules to have moved on
    /// already.
    /// </summary>
    public abstract class ComputingModule
    {
        // must be protected, not private, otherwise its seen at the top level of instantiated subclasses
        protected ComputingModule( string aName, bool IsMaster )
        {
            // A null or empty name is stored as is; the Name getter then falls back to the runtime
            // type name.
            _Name = aName;
            // A non-master module is linked as a child of the master, and reading MasterModule
            // creates the master on first use. Because AddChild rejects non-idle children, the new
            // module's initial status must count as idle for construction to succeed.
            if ( IsMaster )
            {
                // The master slot is static and is only set here, so a second module constructed
                // with IsMaster true throws rather than replacing the first.
                if ( _MasterModule != null )
                    throw new ComputingModuleFailure( "ERR-CMO-xxxxx Master Module registered twice" );
                _MasterModule = this;
            }
            else
                AddParent( MasterModule );
                
            // Registration comes after the master link, so a module whose linking throws is not
            // registered. It reads Name, so an unnamed module is listed under its type name.
            ObservableObjects.Add(this, this.Name, "Computing Modules");
        }

        protected ComputingModule(string aName)
            : this(aName, false) { }

        /// <summary>
        /// Without a name the module reports its type name; see Name.
        /// </summary>
        protected ComputingModule()
            : this(null, false) { }

        /// <summary>
        /// Extra parents are added after the master link and registration, each through AddParent,
        /// so each one is checked for cycles and idleness. An exception from any of them propagates
        /// out of the constructor with the earlier links already in place.
        /// </summary>
        protected ComputingModule(string aName, params ComputingModule[] aParents)
            : this(aName, false)
        {
            foreach (ComputingModule m in aParents)
                AddParent(m);
        }
        
        /// <summary>
        /// Raised after this module has recomputed its own status in reaction to a parent's
        /// StatusChanged; it carries no detail of which parent changed.
        /// </summary>
        public event EventHandler ParentStatusChanged;
        /// <summary>
        /// Raised after this module has recomputed its own status in reaction to a child's
        /// StatusChanged.
        /// </summary>
        public event EventHandler ChildStatusChanged;

        /// <summary>
        /// StatusChanging is raised before the new status is stored and StatusChanged after, both
        /// with the previous and new values. Linked modules subscribe to StatusChanged to drive
        /// their own transitions.
        /// </summary>
        public event ComputingModuleStatusChangedEventHandler StatusChanged;
        public event ComputingModuleStatusChangedEventHandler StatusChanging;

        /// <summary>
        /// Opening, Closing, Pausing and Resuming are cancellable: a handler setting Cancel turns
        /// the matching call into a no-op, with no status change and no pending request recorded.
        /// </summary>
        public event CancelEventHandler Opening;
        public event CancelEventHandler Closing;
        
        public event CancelEventHandler Pausing;
        public event EventHandler Paused;
        
        public event CancelEventHandler Resuming;
        public event EventHandler Resumed;

        /// <summary>
        /// Called once the module enters Opening, after all parents are open. Completion must be
        /// reported with DeclareOpen, DeclareClosed or DeclareFailed, now or later; until one of
        /// these, an abort or a parent failure happens, the module stays in Opening. An exception
        /// thrown here fails the module.
        /// </summary>
        protected abstract void DoOpen();
        /// <summary>
        /// Called once the module enters Closing, either after all children are idle or directly
        /// when closing a failed module. Completion is reported with DeclareClosed, and an
        /// exception fails the module.
        /// </summary>
        protected abstract void DoClose();
        
        // _MasterModule can only be set once, per process instance
        static ComputingModule _MasterModule;
        /// <summary>
        /// Reading this from a module constructor builds a MasterComputingModule when none is
        /// registered. That construction must register itself through the IsMaster path, or this
        /// getter throws.
        /// </summary>
        public static ComputingModule MasterModule
        {
            get
            {
                // Test-and-set multithreading: two or more threads testing and setting a shared variable
                // is fisable, because the set is idempotent. The test here trick makes registration
                // of the MasterModule a bit lazier: this code will be executed most probably by the thread
                // that constructs the MasterModule, but is quite improbable to create an issue with 
                // one of the other tasks.

                // Its important that construction of the MasterModule folows regitration immediately
                // otherwise a second object could be constructed, which could cause havoc...
                if ( _MasterModule == null )
                {
                    // The new instance is not kept here; only the static field set by its
                    // constructor matters.
                    new MasterComputingModule();
                    if ( _MasterModule == null )
                        throw new ComputingModuleFailure( "ERR-CMO-xxxxx Master module not registered" );
                }
                
                return _MasterModule;
            }
        }
 
        /// <summary>
        /// Written only through the private Status setter, so every change raises the status
        /// events.
        /// </summary>
        ComputingModuleStatus _Status;     
        /// <summary>
        /// The two request flags hold a request that arrived while a transition could not be
        /// interrupted: close while Opening, open while closing. RecomputeStatus replays them once
        /// the module is Open or idle. Open and Close each clear the opposite flag, so only the
        /// latest request survives.
        /// </summary>
        bool _CloseRequested;
        bool _OpenRequested;
        /// <summary>
        /// Each link is stored on both sides: this list holds the parents, and each parent holds
        /// this module in its _Children.
        /// </summary>
        List<ComputingModule> _Parents = new List<ComputingModule>();
        List<ComputingModule> _Children = new List<ComputingModule>();
        /// <summary>
        /// Snapshot of _Children handed out by Children and rebuilt lazily after each change, so
        /// callers can iterate it while children are being added.
        /// </summary>
        List<ComputingModule> _EnumerableChildren = null;
        /// <summary>
        /// Extra modules searched by GetObject. Unlike parents, they are not subscribed to for
        /// status changes and get no cycle check.
        /// </summary>
        List<ComputingModule> _Contexts = new List<ComputingModule>();
        string _Name;
        /// <summary>
        /// Set only by DeclareFailed and cleared by the Status setter whenever the module leaves
        /// InError.
        /// </summary>
        Exception _Failure;
        /// <summary>
        /// The pause flag is independent of _Status: it is not reset by opening or closing and only
        /// affects IsActive and StatusText.
        /// </summary>
        bool _Paused;
        
        // parents
        [Description("All the direct parents of this module")]
        [Category("Inter-Module relations")]
        public System.Collections.Generic.IEnumerable<ComputingModule> Parents
        {
            get
            {
                // Returns the live list rather than a snapshot, unlike Children.
                return _Parents;
            }
        }

        [Description("All the direct and indirect parents of this module")]
        [Category("Inter-Module relations")]
        public System.Collections.Generic.IEnumerable<ComputingModule> Ancestors
        {
            get
            {
                // The walk is depth-first and lazy, yielding each parent before its own ancestors.
                // A module reached by two paths, as the master usually is, is yielded once per
                // path. The walk ends only because AddParent and AddChild keep the graph acyclic.
                foreach (ComputingModule m in _Parents)
                {
                    yield return m;
                    foreach (ComputingModule p in m.Ancestors)
                        yield return p;
                }
            }
        }

        [Description("All the direct children of this module")]
        [Category("Inter-Module relations")]
        public IEnumerable<ComputingModule> Children
        {
            get
            {
                // The copy is rebuilt only after AddChild has cleared it, so repeated reads return
                // the same list object.
                if (_EnumerableChildren == null)
                {
                    _EnumerableChildren = new List<ComputingModule>(_Children);
                }
                return _EnumerableChildren;
            }
        }

        /// <summary>
        /// AddParent and AddChild call each other to link both sides, and the Contains checks stop
        /// the recursion once the second side finds the link already present. Example:
        /// a.AddParent(p) adds p to a's parents and calls p.AddChild(a). That adds a to p's
        /// children and calls a.AddParent(p) again, which is now a no-op.
        /// </summary>
        public void AddParent(ComputingModule m)
        {
            // CIRCULARITY CHECK

            // Its at this point imperative that no reference CIRCULARITY is created, since this would cause 
            // ComputingModule.StatusChanged events to return upward in the module heiarchy to a parent, 
            // causing the parent (and recursively its parents) to change their status as well - even though they
            // might already be in a loop responding to the StatusChanged being fired!
            if (m.HasAncestor(this))
                throw new ComputingModuleFailure("ERR-CMO-xxxxx Cannot add parent, circular reference");
            
            // Adding an existing parent again does nothing beyond the cycle check above.
            if ( !_Parents.Contains( m ) )
            {
                _Parents.Add( m );
                // Subscribing here makes every status change of the parent rerun this module's
                // RecomputeStatus.
                m.StatusChanged += new ComputingModuleStatusChangedEventHandler( HandleParentStatusChanged );

                // parallel addition in the parent
                try
                {
                    // AddChild enforces the rules that depend on this module's state, such as
                    // being idle, so its failures surface here and trigger the rollback.
                    m.AddChild(this);
                }
                catch
                {
                    // rollback, so that the parent the child rejects is not kept on this side
                    m.StatusChanged -= new ComputingModuleStatusChangedEventHandler( HandleParentStatusChanged );
                    _Parents.Remove( m );
                    // The original exception is rethrown unchanged after the link is undone.
                    throw;
                }
            }
        }

        public void AddContext(ComputingModule m)
        {
            // Adding the same context twice does nothing.
            if ( !_Contexts.Contains( m ) )
            {
                _Contexts.Add( m );
            }
        }
        
        /// <summary>
        /// Compares by reference and walks every path to the root, so the cost grows with the
        /// number of such paths. It returns false for a module with no parents.
        /// </summary>
        public bool HasAncestor(ComputingModule m)
        {
            foreach (ComputingModule parent in this.Ancestors)
            {
                if (parent == m)
                    return true;
            }
            return false;
        }

        public void AddChild(ComputingModule m)
        {
            // Only a Closed, InError or OpeningParents child may be linked, so a running module
            // never gains a parent it would then depend on.
            if (!m.IsIdle)
                throw new ComputingModuleFailure("ERR-CMO-xxxxx Cannot add a child that is not closed");

            // This ancestor check complements the one in AddParent, so a cycle is refused
            // whichever side starts the link.
            if (this.HasAncestor( m))
                throw new ComputingModuleFailure("ERR-CMO-xxxxx Cannot add a child that already is an ancestor");

            // CIRCULARITY CHECK

            if (m == this)
                throw new ComputingModuleFailure("ERR-CMO-xxxxx Cannot add a ComputingModule as a child of itself");

            if ( !_Children.Contains( m ) )
            {
                // must reset cached Enumerable copy of _Children
                _EnumerableChildren = null;
                
                _Children.Add( m );
                
                try
                {
                    // The child side runs its own cycle check, then either finds this parent
                    // already listed or adds it and calls back here, where the Contains check
                    // stops.
                    m.AddParent( this );
                }
                catch
                {
                    // rollback
                    
                    _EnumerableChildren = null;
                    // The cache is cleared again because Children may have been read during the
                    // nested AddParent call.
                    _Children.Remove( m );
                    throw;
                }
                
                // Subscribing only after the child side has succeeded means a rolled-back link
                // leaves no handler behind.
                m.StatusChanged += new ComputingModuleStatusChangedEventHandler( HandleChildStatusChanged );
            }
        }

        /// <summary>
        /// Filters the Children snapshot by runtime type; the filter runs lazily during
        /// enumeration.
        /// </summary>
        public IEnumerable<T> GetChildren<T>() where T : ComputingModule
        {
            foreach (ComputingModule m in Children)
                if (m is T)
                    yield return m as T;
        }

        public IEnumerable<T> GetParents<T>() where T : ComputingModule
        {
            foreach (ComputingModule m in Parents)
                if (m is T)
                    yield return m as T;
        }

        /// <summary>
        /// The order matters to GetObject: explicit contexts are searched before parents. Only Open
        /// modules are yielded, so a module in any other status is skipped.
        /// </summary>
        public IEnumerable<ComputingModule> Contexts
        {
            get
            {
                foreach (ComputingModule m in _Contexts)
                    if (m.IsOpen)
                        yield return m;
                foreach (ComputingModule m in _Parents)
                    if (m.IsOpen)
                        yield return m;
            }
        }

        void HandleParentStatusChanged( Object Sender, ComputingModuleStatusChangedEventArgs evt )
        {
            // The status is recomputed first, so ParentStatusChanged subscribers already see this
            // module's updated status.
            RecomputeStatus();
            
            DoParentStatusChanged();
        }

        void DoParentStatusChanged()
        {
            OnParentStatusChanged( EventArgs.Empty );
        }

        protected virtual void OnParentStatusChanged(EventArgs e)
        {
            if ( ParentStatusChanged != null )
                ParentStatusChanged( this, e );
        }

        void HandleChildStatusChanged( Object Sender, ComputingModuleStatusChangedEventArgs evt )
        {
            // As for parents: recompute first, then notify ChildStatusChanged subscribers.
            RecomputeStatus();
            
            DoChildStatusChanged();
        }

        void DoChildStatusChanged()
        {
            OnChildStatusChanged( EventArgs.Empty );
        }

        protected virtual void OnChildStatusChanged(EventArgs e)
        {
            if ( ChildStatusChanged != null )
                ChildStatusChanged( this, e );
        }

        void DoStatusChanged( ComputingModuleStatus Previous, ComputingModuleStatus New )
        {
            OnStatusChanged( new ComputingModuleStatusChangedEventArgs(Previous, New) );
        }

        void DoStatusChanging( ComputingModuleStatus Previous, ComputingModuleStatus New )
        {
            OnStatusChanging( new ComputingModuleStatusChangedEventArgs(Previous, New) );
        }

        protected virtual void OnStatusChanged(ComputingModuleStatusChangedEventArgs e)
        {
            // Every transition is logged before subscribers run. StatusText is read here, so in
            // InError the log shows the stored failure.
            GlobalLog.Log("MSG-xxxxx Module {0} is now in state {1}", Name, StatusText);
            if ( StatusChanged != null )
                StatusChanged( this, e );
        }

        protected virtual void OnStatusChanging(ComputingModuleStatusChangedEventArgs e)
        {
            if ( StatusChanging != null )
                StatusChanging( this, e );
        }
        
        bool DoClosing()
        {
            CancelEventArgs evt = new CancelEventArgs();
            OnClosing( evt );
            // Returns true unless a handler set Cancel; Open, Close, Pause and Resume all use this
            // pattern so subscribers can veto the call.
            return !evt.Cancel;
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
            if ( Closing != null )
                Closing( this, e );
        }
        
        bool DoOpening()
        {
            CancelEventArgs evt = new CancelEventArgs();
            OnOpening( evt );
            return !evt.Cancel;
        }

        protected virtual void OnOpening(CancelEventArgs e)
        {
            if ( Opening != null )
                Opening( this, e );
        }

        bool DoPausing()
        {
            CancelEventArgs evt = new CancelEventArgs();
            OnPausing( evt );
            return ! evt.Cancel;
        }

        protected virtual void OnPausing(CancelEventArgs e)
        {
            if ( Pausing != null )
                Pausing( this, e );
        }
        
        void DoPaused()
        {
            OnPaused( EventArgs.Empty );
        }

        protected virtual void OnPaused(EventArgs e)
        {
            if ( Paused != null )
                Paused( this, e );
        }

        bool DoResuming()
        {
            CancelEventArgs evt = new CancelEventArgs();
            OnResuming( evt );
            return ! evt.Cancel;
        }

        protected virtual void OnResuming(CancelEventArgs e)
        {
            if ( Resuming != null )
                Resuming( this, e );
        }
        
        void DoResumed()
        {
            OnResumed( EventArgs.Empty );
        }

        protected virtual void OnResumed(EventArgs e)
        {
            if ( Resumed != null )
                Resumed( this, e );
        }

        /// <summary>
        /// This is the central reaction step, run after the module's own transitions and after
        /// every parent or child status change. Pending requests are replayed first. Then at most
        /// one rule applies, in priority order: parent failed, parent idle, all parents open, all
        /// children idle.
        /// </summary>
        void RecomputeStatus()
        {
            // An Open requested while closing is retried here once the module is idle again, as
            // after DeclareClosed.
            if ( IsIdle && _OpenRequested )
            {
                _OpenRequested = false;
                Open();
            }
            
            // A Close requested while Opening runs here once DeclareOpen has made the module Open.
            if ( IsOpen && _CloseRequested )
            {
                _CloseRequested = false;
                Close();
            }
            
            // A failed parent fails this module with a ComputingModuleParentFailedException. The
            // resulting StatusChanged reaches this module's children, so the failure spreads down
            // the whole subtree.
            if ( (! IsFailed) && AnyParentFailed )
            {
                DeclareFailed( new ComputingModuleParentFailedException() );
            }
            else if ( (! IsIdle) && AnyParentIdle )
            {
                // A module that is Opening, Open or closing is failed when any parent is Closed or
                // OpeningParents. A normal close never reaches this, because a parent waits in
                // ClosingChildren until all its children are idle.
                DeclareFailed( new ComputingModuleFailure( "One of the module's parents was idle" ) );
            }
            else if ( _Status == ComputingModuleStatus.OpeningParents && AllParentsOpen )
            {
                // Reached when the last parent reports Open: its StatusChanged runs this module's
                // RecomputeStatus, which starts the module's own DoOpen.
                DeclareOpening();
            }
            else if ( _Status == ComputingModuleStatus.ClosingChildren && AllChildrenIdle )
            {
               // Reached when the last child becomes idle; this module then runs its own DoClose.
               DeclareClosing();
            }
        }

        protected virtual void OnFailed( EventArgs e )
        {
        }

        /// <summary>
        /// Only the first failure is stored and logged; while the module is already InError, later
        /// calls are ignored. The module leaves InError only through a later transition such as
        /// Close or Open.
        /// </summary>
        public void DeclareFailed( Exception aFailure )
        {
            if ( ! IsFailed )
            {
                GlobalLog.Log(aFailure, "ERR-xxxxx Module {0} failed with error {1}", Name, aFailure);
                // The failure is stored before the status changes, so StatusChanged handlers and
                // the log in OnStatusChanged already see it.
                _Failure = aFailure;
                Status = ComputingModuleStatus.InError;
                
                // Subclass hook, empty here, run after the status change and its events.
                OnFailed( EventArgs.Empty );
            }
        }

        void DeclareOpening()
        {
            // If Module logic is correct, then this check is not required
            if ( ! AllParentsOpen )
                DeclareFailed( new ComputingModuleFailure( "Not all parents are running" ) );

            // Keeps DoOpen from starting twice when RecomputeStatus reaches this while the module
            // is already Opening.
            if ( _Status != ComputingModuleStatus.Opening )
            {
                Status = ComputingModuleStatus.Opening;

                try
                {
                    // DoOpen runs synchronously inside the status-change chain that triggered it,
                    // so it blocks the caller whose status change opened the last parent.
                    DoOpen();
                }
                catch ( Exception fault )
                {
                    // Note that we don't declare closed nor restore status to OpeningParents !!!
                    DeclareFailed( fault );
                }
            }
        }
        
        void DeclareClosing()
        {
            // Keeps DoClose from starting twice when the module is already Closing.
            if ( _Status != ComputingModuleStatus.Closing )
            {
                Status = ComputingModuleStatus.Closing;
            
                try
                {
                    DoClose();
                }
                catch ( Exception fault )
                {
                    // Note that we don't declare closed here.
                    DeclareFailed( fault );
                }
            }
        }

        [Description("The name of this module")]
        public string Name
        {
            get
            {
                // Example: a subclass named Reader constructed without a name reports "Reader".
                if (string.IsNullOrEmpty(_Name))
                    return GetType().Name;
                else
                    return _Name;
            }
            protected set { _Name = value; }
        }

        [Description("The current status of the module")]
        public ComputingModuleStatus Status
        {
            get
            {
                return _Status;
            }
            
            // Private, so status changes only through Open, Close and the Declare methods.
            private set
            {
                // Setting the current value raises no events, so repeated Declare calls don't
                // notify linked modules twice.
                if ( ! ( _Status == value ) )
                {
                    DoStatusChanging( _Status, value );
                    
                    ComputingModuleStatus Previous = _Status;
                    _Status = value;
                    
                    // Any status other than InError drops the previous failure, so Failure is null
                    // whenever the module is not InError.
                    if ( value != ComputingModuleStatus.InError )
                        _Failure = null;
                    
                    // Handlers, including the RecomputeStatus of linked modules, run here before
                    // the setter returns.
                    DoStatusChanged( Previous, value );
                }
            }
        }

        [Description("Some arguments that disambiguate the module")]
        public virtual string ArgumentsText
        {
            get { return ""; }
        }

        public bool IsPaused
        {
            get
            {
                return _Paused;
            }
            set
            {
                // Assigning the current value does nothing. Otherwise Pause or Resume runs and may
                // be vetoed, so IsPaused can still read the old value after the set.
                if ( value != _Paused )
                    if ( value )
                        Pause();
                    else
                        Resume();
            }
        }
        
        public void Pause()
        {
            // Pausing works in any status: it only flips the flag and raises Pausing and Paused,
            // and stops no work itself.
            if ( ! _Paused && DoPausing() )
            {
                _Paused = true;
                DoPaused();
            }
        }
        
        public void Resume()
        {
            if ( _Paused && DoResuming() )
            {
                _Paused = false;
                DoResumed();
            }
        }

        [Category("Status")]
        [Description("Whether the module is currently idle")]
        public bool IsIdle
        {
            get
            {
                // OpeningParents counts as idle because DoOpen has not run yet. InError counts as
                // idle, so Open accepts a failed module and AddChild accepts it as a child.
                return ( _Status == ComputingModuleStatus.Closed
                      || _Status == ComputingModuleStatus.InError
                      || _Status == ComputingModuleStatus.OpeningParents );
            }
        }

        [Category("Status")]
        [Description ("Whether the module is currently performing its duty")]
        public bool IsOpen
        {
            get { return _Status == ComputingModuleStatus.Open; }
        }

        public bool IsActive
        {
            get { return IsOpen && ! IsPaused; }
        }

        [Description("Whether this module is currently stopping its activity")]
        [Category("Status")]
        public bool IsClosing
        {
            get
            {
                return _Status == ComputingModuleStatus.Closing
                  || _Status == ComputingModuleStatus.ClosingChildren;
            }
        }

        [Description("Whether this module is currently in error")]
        [Category("Status")]
        public bool IsFailed
        {
            get { return _Status == ComputingModuleStatus.InError; }
        }

        [Category("Status")]
        public bool AllParentsOpen
        {
            // True for a module with no parents, so such a module goes from OpeningParents
            // straight to Opening.
            get
            {
                foreach ( ComputingModule m in Parents )
                    if ( ! m.IsOpen )
                        return false;
                return true;
            }
        }

        [Category("Status")]
        [Description("Whether any direct parent of this module is currently failed")]
        public bool AnyParentFailed
        {
            get
            {
                foreach ( ComputingModule m in Parents )
                    if ( m.IsFailed )
                        return true;
                return false;
            }
        }

        [Category("Status")]
        [Description("Whether any parent of this module is currently idle")]
        public bool AnyParentIdle
        {
            get
            {
                foreach (ComputingModule m in Parents)
                    if ( m.IsIdle )
                        return true;
                return false;
            }
        }

        [Description("All direct parents of the module that are currently idle")]
        [Category("Inter-Module relations")]
        public IEnumerable<ComputingModule> IdleParents
        {
            // A lazy filter over the live parents list, evaluated anew on each enumeration.
            get { return Enumerable.Where(Parents, p => p.IsIdle); }
        }

        [Description("The names of all direct parents that are idle")]
        [Category("Inter-Module relations")]
        public string IdleParentNames
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Example: idle parents named A and B give "A, B", and no idle parents give an
                // empty string.
                bool needSep = false;
                foreach (ComputingModule m in IdleParents)
                {
                    if (needSep)
                        sb.Append(", ");
                    needSep = true;
                    sb.Append(m.Name);
                }
                return sb.ToString();
            }
        }

        [Category("Status")]
        public bool AllChildrenIdle
        {
            // True when there are no children, so closing a leaf goes from ClosingChildren
            // straight to Closing.
            get
            {
                foreach ( ComputingModule m in Children )
                    if ( ! m.IsIdle )
                        return false;
                return true;
            }
        }

        [Description("A user-understandable description of the status of this module")]
        [Category("Status")]
        public string StatusText
        {
            get
            {
                switch ( _Status )
                {
                    // Falls back to "Error" when the module failed with a null exception.
                    case ComputingModuleStatus.InError: return _Failure != null ? _Failure.ToString() : "Error";
                    case ComputingModuleStatus.Closed: return "Closed";
                    case ComputingModuleStatus.Open:
                        // Paused shows only while Open; in any other status the pause flag is not
                        // reflected here.
                        if (IsPaused) return "Paused";
                        return "Open";
                    case ComputingModuleStatus.Opening: return "Opening";
                    case ComputingModuleStatus.OpeningParents: return "Parents are opening";
                    case ComputingModuleStatus.Closing: return "Closing";
                    case ComputingModuleStatus.ClosingChildren: return "Children are closing";
                    default: return "???";
                }
            }
        }

        [Category("Status")]
        [Description("The reason why the module is failed")]
        public System.Exception Failure
        {
            get { return _Failure; }
        }
        
        /// <summary>
        /// Opening works upward: each idle ancestor is put in OpeningParents first, and modules
        /// start DoOpen top-down as each one's parents report Open. Example: for a child C of P,
        /// C.Open() sets C to OpeningParents and calls P.Open(). When P later calls DeclareOpen,
        /// P's StatusChanged makes C recompute and start its own DoOpen.
        /// </summary>
        public void Open()
        {
            if ( !DoOpening() )
            {
                // Can't open...
            }
            else
            {
                // A later Open cancels an earlier pending close.
                _CloseRequested = false;

                // Idle includes InError, so this also reopens a failed module.
                if (IsIdle)
                {
                    Status = ComputingModuleStatus.OpeningParents;

                    // A parent that is already Open or opening only recomputes in its own Open
                    // call, and a closing parent records a pending open.
                    foreach (ComputingModule parent in Parents)
                        parent.Open();
                }
                else if (IsClosing)
                    _OpenRequested = true;

                // With all parents already open, this call moves the module straight to Opening
                // and runs DoOpen before Open returns.
                RecomputeStatus();
            }
        }

        /// <summary>
        /// Closing works downward: children close first, and each module runs DoClose only after
        /// all its children are idle. A module already Closed, Closing or ClosingChildren only
        /// recomputes its status.
        /// </summary>
        public void Close()
        {
            if ( !DoClosing() )
            {
                // Can't close
            }
            else
            { 
                // A later Close cancels an earlier pending open.
                _OpenRequested = false;
                
                if (IsOpen)
                {
                    // closing a module has no observable effect until all its children are closed
                    Status = ComputingModuleStatus.ClosingChildren;

                    // Iterates the Children snapshot. Each child's eventual DeclareClosed calls
                    // back into this module's RecomputeStatus, and the last one triggers DoClose.
                    foreach (ComputingModule child in Children)
                        child.Close();
                }
                else if (IsFailed)
                {
                    // A failed module closes through DoClose, so that it can be opened again, as
                    // ModuleCloseStrategy expects.
                    DeclareClosing();
                }
                else if (_Status == ComputingModuleStatus.OpeningParents)
                {
                    // if this module declared itself OpeningParents, it has not yet attempted to
                    // open the underlying thing, for that will happen if this module's parents
                    // are open, and this module then changes into the opening state
                    Status = ComputingModuleStatus.Closed;
                }
                else if (_Status == ComputingModuleStatus.Opening)
                {
                    // if this module is currently opening, see if its still possible to abort
                    // this by the subclass
                    try
                    {
                        // The default DoAbortOpen declares the module Closed at once; an override
                        // may leave it Opening to defer the close.
                        DoAbortOpen();
                    }
                    catch (Exception fault)
                    {
                        DeclareFailed(fault);
                    }

                    // Different outcomes are possible
                    if (_Status == ComputingModuleStatus.Opening)
                    {
                        // this module has still not exited the opening state, opening actions
                        // must complete before allowing the module to close. Mark this module
                        // as requesting to be closed once it has completed the opening.
                        _CloseRequested = true;
                    }
                    else if ((_Status != ComputingModuleStatus.Closed)
                          && (_Status != ComputingModuleStatus.InError)
                          && (_Status != ComputingModuleStatus.Closing))
                    {
                        // if none of closed, error or closing is not true then the module logic is faulty
                        DeclareFailed(new Exception("ERR-CMO-xxxxx DoAbortStart left module in strange state"));
                    }
                }
                
                // This also covers the branches above that changed status without recomputing,
                // such as OpeningParents to Closed.
                RecomputeStatus();
            }
        }


        // Forcing the module to run this opening operation in its own thread
        protected internal virtual void DoThreadOpen()
        {
        }

        /// <summary>
        /// Hands this module to a ComputingModuleOpenerThread and runs it.
        /// </summary>
        protected void OpenInThread()
        {
            ComputingModuleOpenerThread t = new ComputingModuleOpenerThread(this);
            t.Run();
        }

        /// <summary>
        /// Called from Close while the module is Opening, and the default closes at once. An
        /// override that cannot abort must leave the status at Opening, so Close records a pending
        /// close instead; any status other than Opening, Closed, InError or Closing fails the
        /// module.
        /// </summary>
        protected virtual void DoAbortOpen()
        {
            DeclareClosed();
        }

        // modules can only declare themselves open or closed - otherwise race conditions occur
        // these methods are made protected because they should not be used except when testing
        protected internal void DeclareOpen()
        {
            Status = ComputingModuleStatus.Open;
            // Recomputing right after the change replays a Close requested while Opening.
            RecomputeStatus();
        }

        protected void DeclareClosed()
        {
            Status = ComputingModuleStatus.Closed;
            // Recomputing right after the change replays an Open requested while closing.
            RecomputeStatus();
        }



        /// <summary>
        /// Only an Open module exposes anything: the module itself if it is a T, otherwise the
        /// non-null object from IEncapsulation&lt;T&gt;. Every other case yields null, including a
        /// module that is a T but not Open.
        /// </summary>
        public T AsObject<T>() where T : class
        {
            if (IsOpen)
                if (this is T)
                    return this as T;
                else if (this is IEncapsulation<T>)
                {
                    T o = ((IEncapsulation<T>)this).EncapsulatedObject;
                    if (o != null)
                        return o;
                }

            return null;
        }

        protected T GetObject<T>() where T : class
        {
            T o = AsObject<T>();
            if (o != null)
                return o;

            // Falls back to open contexts, then open direct parents, in Contexts order; further
            // ancestors are not searched.
            foreach (ComputingModule m in Contexts)
            {
                o = m.AsObject<T>();
                if (o != null)
                    return o;
            }

            return null;
        }

        protected T RequireObject<T>() where T : class
        {
            // Works like GetObject, but a null result becomes an exception naming this module and
            // the requested type.
            T o = GetObject<T>();
            if (o == null)
                throw new Exception(string.Format("ERR-CMO-xxxxx Module {0} cannot find an object of type {1}", 
                    this.ToQuotedString(), typeof(T)));

            return o;
        }

        protected void DontChangeWhileOpen(string aDataName)
        {
            // Only the Open status blocks the change: a module that is Opening or closing passes,
            // while a paused module still counts as Open.
            if (IsOpen)
                throw new Exception(String.Format("ERR-CMO-xxxxx Module {0} is currently open, cannot change {1} now.",
                                                  this.ToQuotedString(), aDataName));
        }
    }
}
