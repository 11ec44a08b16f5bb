/*
 * Chooses how formatting treats a missing key: throw, use a fallback, or ignore it.
 */
namespace FormatWith
{
    public enum MissingKeyBehaviour
    {
        ThrowException,
        ReplaceWithFallback,
        Ignore
    }
}
