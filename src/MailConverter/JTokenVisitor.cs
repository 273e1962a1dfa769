/*
 * Declares one visit method per token kind; JToken.Accept picks the one matching its TokenType and
 * passes the caller's context through.
 */
using qbmws;

namespace MailConverter
{
    internal abstract class JTokenVisitor<TContext> : JTokenVisitorBase
    {
        public abstract void VisitObject(JObject value, TContext context);

        public abstract void VisitArray(JArray value, TContext context);

        public abstract void VisitProperty(JProperty value, TContext context);

        public abstract void VisitValue(JValue value, TContext context);
    }
}
