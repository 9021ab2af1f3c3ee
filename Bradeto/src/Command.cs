namespace Bradeto
{
  // A command that may support undo and redo.
  internal class Command
  {
    public virtual void Execute()
    {
    }

    /// <summary>
    /// Callers should check this before calling TakeSnapshot, Undo or Redo, which do nothing by
    /// default.
    /// </summary>
    public virtual bool SupportsUndo()
    {
      return false;
    }

    public virtual void TakeSnapshot()
    {
    }

    public virtual void Undo()
    {
    }

    public virtual void Redo()
    {
    }
  }
}
