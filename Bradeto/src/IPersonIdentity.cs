/*
 * Identifies a person by family name, first given name and date of birth.
 */
using System;

namespace Bradeto
{
    public interface IPersonIdentity
    {
        string FamilyName { get; }
        string FirstGivenName { get; }
        DateTime DateOfBirth { get; }
    }
}
