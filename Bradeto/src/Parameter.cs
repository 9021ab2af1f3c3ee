using System;

namespace Bradeto
{
    /// <summary>
    /// The serializable base of the parameters of a task or process, such as Agent, Product and
    /// Status.
    /// </summary>
    [Serializable]
    public class Parameter
    {
    }
}
