/*
 * Internal contract that reports a three-valued Detected status together with a Since timestamp.
 */
using System;

namespace Bradeto
{
    internal interface IStatusProducer
    {
        Ternary Detected { get; }
        DateTime Since { get; }
    }
}
