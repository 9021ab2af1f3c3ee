/*
 * Keeps one process-wide list of objects waiting for a prompt, with no duplicates, from which
 * callers fetch the first object of a given type and remove it.
 */
using System;
using System.Collections.Generic;


namespace Bradeto
{
  public static class InteractiveTasks
  {
    #region Declarations
    
    private static List<Object> _PendingPrompts = new List<Object>();

    #endregion Declarations

    public static void PromptFor( Object aObject)
    {
      if(!_PendingPrompts.Contains(aObject))
        _PendingPrompts.Add(aObject);
    }


    public static T GetPrompt<T>() where T : class
    {
      // First match in insertion order, or null if none.
      foreach(object o in _PendingPrompts)
        if(o is T)
          return o as T;
      return null;
    }
    


    public static void Remove(Object o)
    {
      _PendingPrompts.Remove(o);
    }
  }
}
