/*
 * Selects whether JSON text output is compact or indented.
 */
namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
