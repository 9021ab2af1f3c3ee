using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bradeto {
	/// <summary>Provides an accessor to a list of objects.</summary>
	public static class ObservableObjects {
		/// <summary>
		/// Holds every registered entry, live or dead; entries whose target has been collected stay
		/// here until a later Cleanup or Remove drops them.
		/// </summary>
		private static List<ObservableObject> _Objects = new List<ObservableObject>();

		/// <summary>Adds an objects to the ObservableObject list</summary>
		public static void Add(object o) {
			// Dead entries are purged first so the list does not keep growing between removals.
			Cleanup();
			// Registering the same object twice is ignored, so ObjectAdded fires once per object.
			if(!Contains(o)) InternalAdd(new ObservableObject(o));
		}
		/// <summary>Adds an objects to the ObservableObject list</summary>
		public static void Add(object o, string n, string c) {
			Cleanup();
			if(!Contains(o)) InternalAdd(new ObservableObject(o, n, c));
		}

		/// <summary>Raised immediately after an object is added to the list</summary>
		public static event EventHandler<ObservableObjectEventArgs> ObjectAdded;

		private static void InternalAdd(ObservableObject oo) {
			_Objects.Add(oo);
			if(ObjectAdded != null) ObjectAdded(null, new ObservableObjectEventArgs(oo));
		}

		/// <summary>Removes an object from the ObservableObject list</summary>
		public static void Remove(object o) {
			// Matches are gathered into a second list because removing from _Objects while
			// enumerating it would throw.
			List<ObservableObject> r = new List<ObservableObject>();
			foreach(ObservableObject oo in _Objects) {
				// Every dead entry is dropped along with the match, so Remove(null) removes only
				// dead entries, since a live target never equals null.
				if(!oo.IsAlive || (oo.Target == o)) r.Add(oo);
			}
			foreach(ObservableObject oo in r) InternalRemove(oo);
			// All dead entries are gone at this point, so no further cleanup is pending.
			_Cleanup = false;
		}

		/// <summary>Raised immediately before an object is removed from the list</summary>
		public static event EventHandler<ObservableObjectEventArgs> ObjectRemoved;

		private static void InternalRemove(ObservableObject oo) {
			_Objects.Remove(oo);
			// ObjectRemoved is not raised for entries whose target has already died.
			if(oo.IsAlive && ObjectRemoved != null) ObjectRemoved(null, new ObservableObjectEventArgs(oo));
		}

		/// <summary>Checks if an object is in the ObservableObject list</summary>
		public static bool Contains(object o) {
			// Compares the live targets, not the wrapper entries, so the argument must be the
			// original object.
			return Objects.Contains(o);
		}

		/// <summary>
		/// Set during enumeration when a dead target is seen; the purge is deferred to the next
		/// call to Cleanup because _Objects cannot change while it is being enumerated.
		/// </summary>
		private static bool _Cleanup = false;

		/// <summary>Enumerates the objects contained in the collection.</summary>
		public static IEnumerable<object> Objects {
			get {
				Cleanup();
				foreach(ObservableObject oo in _Objects) {
					// The target is read once into a local so it cannot die between the null check
					// and the yield.
					object o = oo.Target;
					if(o == null) _Cleanup = true;
					else yield return o;
				}
			}
		}

		/// <summary>Enumerates the ObservableObject contained int he collection.</summary>
		public static IEnumerable<ObservableObject> All {
			get {
				Cleanup();
				foreach(ObservableObject oo in _Objects) {
					object o = oo.Target;
					if(o == null) _Cleanup = true;
					else yield return oo;
				}
			}
		}

		/// <summary>Removes the objects that are no longer alive from the collection.</summary>
		private static void Cleanup() {
			// Removal runs only when an enumeration has seen a dead target, so most calls cost
			// nothing.
			if(_Cleanup) Remove(null);
		}
	}


	/// <summary>Provides the base class for asynchoneous jobs.</summary>
	public class Job {
		/// <summary>Raised when the Complete property of the Job changes.</summary>
		public event EventHandler CompleteChanged;
		/// <summary>Raises the CompleteChanged event.</summary>
		protected virtual void OnCompleteChanged(EventArgs e) { if(CompleteChanged != null) CompleteChanged(this, e); }
		/// <summary>Raises the CompleteChanged event.</summary>
		protected void DoCompleteChanged() { OnCompleteChanged(EventArgs.Empty); }

		private bool _Complete = false;

		/// <summary>Gets or sets whether the query is complete.</summary>
		public bool Complete {
			get { return _Complete; }
			// Only this assembly can change the state; the event fires only on a real change, so
			// setting the same value twice raises nothing.
			internal set {
				if(value != _Complete) {
					_Complete = value;
					DoCompleteChanged();
				}
			}
		}

		/// <summary>Raised when the Started property of the Job changes.</summary>
		public event EventHandler StartedChanged;
		/// <summary>Raises the StartedChanged event.</summary>
		protected virtual void OnStartedChanged(EventArgs e) { if(StartedChanged != null) StartedChanged(this, e); }
		/// <summary>Raises the StartedChanged event.</summary>
		protected void DoStartedChanged() { OnStartedChanged(EventArgs.Empty); }

		private bool _Started;

		/// <summary>Gets or sets when the query has been started.</summary>
		public bool Started {
			get { return _Started; }
			// As with Complete, StartedChanged fires only when the value actually changes.
			internal set {
				if(_Started != value) {
					_Started = value;
					DoStartedChanged();
				}
			}
		}
	}

}
