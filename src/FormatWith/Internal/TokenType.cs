/*
 * Marks a token as either a parameter or plain text.
 */
namespace FormatWith.Internal
{
	internal enum TokenType
	{
	    Parameter,
        Text
	}
}
