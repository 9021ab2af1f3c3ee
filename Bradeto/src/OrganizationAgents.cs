namespace Bradeto
{
  using System;

  
  /// <summary>
  /// This attribute applies to Agent. The comment block between them does not change that.
  /// </summary>
  [Serializable]
  /*
    A party affected by a task or process
  */
  public class Agent: Parameter
  {
    public Agent()
    {
    }
  }
  
  /*
   An organization, either the user, the company or a customer
   */
  public class Organization : Agent
  {
    public Organization()
    {
    }
  }

}
