/*
 * Rebuilds an expression tree with every occurrence of one parameter swapped for another
 * expression, so a lambda body can be reused under a different parameter.
 */
using System.Linq.Expressions;

namespace ZaldaTix.Shared.Data
{
    public static class ExpressionExtensions
    {
        public static Expression ReplaceParameter(this Expression expression, ParameterExpression source, Expression target)
        {
            return new ParameterReplacer { Source = source, Target = target }.Visit(expression);
        }
        private class ParameterReplacer : ExpressionVisitor
        {
            public ParameterExpression Source;
            public Expression Target;

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matches by reference, so a different parameter with the same name and type is
                // left alone.
                return node == Source ? Target : base.VisitParameter(node);
            }
        }
    }
}
