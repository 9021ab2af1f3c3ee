/*
 * Tests whether a type is the given class or derives from it.
 */
using System;

namespace Bradeto
{
    public static class TypeExtensions
    {
        public static bool IsClassOrSubclassOf(this Type t, Type other)
        {
            // IsSubclassOf alone returns false for the type itself.
            return t == other || t.IsSubclassOf(other);
        }
    }
}
