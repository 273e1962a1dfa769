/*
 * Empty non-generic base from which each JTokenVisitor derives, whatever its context type.
 */
namespace MailConverter
{
    internal abstract class JTokenVisitorBase
    {
    }
}
