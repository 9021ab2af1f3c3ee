/*
 * Describes an object for observation by a name and a category, holding the object only through a
 * weak reference so the description does not keep it alive; the event args carry one such
 * description.
 */
using System;


namespace Bradeto
{
  #region Declarations
  public class ObservableObject
  {
    private WeakReference _Object;
    private String _Name;
    private String _Category;

    public ObservableObject(Object aObject, String aName, String aCategory)
    {
      _Object=new WeakReference(aObject);
      _Name=aName;
      _Category=aCategory;
    }

    /// <summary>
    /// Uses the object's ToString as its name and Observable as its category; a null object throws
    /// at ToString.
    /// </summary>
    public ObservableObject(Object aObject):this(aObject, aObject.ToString(), "Observable")
    {
    }

    public bool IsObject(Object aObject)
    {
      // Matches only while the target is alive, and compares by reference because both sides are
      // typed as Object.
      return (_Object.IsAlive && _Object.Target == aObject );
    }

    public bool IsAlive
    {
      get
      {
        return _Object.IsAlive;
      }
    }

    public Object Target
    {
      get
      {
        return _Object.Target;
      }
    }

    public String Name
    {
      get
      {
        return _Name;
      }
    }

    public String Category
    {
      get
      {
        return _Category;
      }
    }
  }

  public class ObservableObjectEventArgs : EventArgs
  {
    private ObservableObject _Object;

    public ObservableObjectEventArgs(ObservableObject aObject)
    {
      _Object=aObject;
    }

    public Object Target
    {
      get
      {
        return _Object.Target;
      }
    }

    public ObservableObject ObservableObject
    {
      get
      {
        return _Object;
      }
    }
  }
  #endregion
}
