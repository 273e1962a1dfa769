using qbmws;

namespace MailConverter
{
    /// <summary>
    /// One method per token kind. JToken.Accept picks the method from the token's TokenType.
    /// </summary>
    internal abstract class JTokenVisitor<TContext> : JTokenVisitorBase
    {
        public abstract void VisitObject(rvdqx value, TContext context);

        public abstract void VisitArray(chbfe value, TContext context);

        public abstract void VisitProperty(ilpmn value, TContext context);

        public abstract void VisitValue(JValue value, TContext context);
    }
}
