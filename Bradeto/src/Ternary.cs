/*
 * Three-valued logic in which Unknown is 0 and so the default, followed by False and True.
 */
namespace Bradeto
{
    public enum Ternary
    {
        Unknown,
        False,
        True
    }
}
