/*
 * Describes a document by its issuing Organization, an identifier, and validity start and end
 * times.
 */
using System;

namespace Bradeto
{
    public interface IOfficialDocument
    {
        Organization Issuer { get; }
        string DocumentId { get; }
        DateTime ValidityStart { get; }
        DateTime ValidityEnd { get; }
    }
}
