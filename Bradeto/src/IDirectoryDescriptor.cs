/*
 * Describes a directory by the file descriptors it holds and by nested directory descriptors, so
 * directories can nest.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bradeto
{
    public interface IDirectoryDescriptor
    {
        IEnumerable<IFileDescriptor> Files { get; }
        IEnumerable<IDirectoryDescriptor> Subdirectories { get; }
    }
}
