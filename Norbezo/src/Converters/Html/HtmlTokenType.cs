/*
 * Names the kinds of token HTML input is split into, ending with EOF.
 */
namespace Norbezo.Converters.Html
{
    internal enum HtmlTokenType
    {
        OpeningTagStart,
        ClosingTagStart,
        TagEnd,
        EmptyTagEnd,
        EqualSign,
        Name,
        Atom,
        Text,
        Comment,
        EOF
    }
}
