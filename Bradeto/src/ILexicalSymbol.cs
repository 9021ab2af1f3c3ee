/*
 * Describes a lexical symbol by an integer type code and its string representation.
 */
namespace Bradeto
{
    public interface ILexicalSymbol
    {
        int SymbolType { get; }
        string Representation { get; }
    }
}
