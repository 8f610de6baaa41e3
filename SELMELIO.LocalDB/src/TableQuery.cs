using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SELMELIO.LocalDB
{
    /// <summary>
    /// The rows of a table, narrowed by predicates that run in SQL, so the columns' types and the
    /// mapping's collations apply (a NOCASE key matches in any case). A predicate that does not translate runs on
    /// the rows in memory.
    /// </summary>
    public class TableQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly SQLiteConnection mConnection;
        private readonly TableMapping mMapping;
        private readonly List<Expression<Func<T, bool>>> mPredicates;

        /// <summary>
        /// The predicate list belongs to this query; Where never adds to it, so a query stays
        /// unchanged once built.
        /// </summary>
        internal TableQuery(SQLiteConnection connection, TableMapping mapping, List<Expression<Func<T, bool>>> predicates = null)
        {
            mConnection = connection;
            mMapping = mapping;
            mPredicates = predicates ?? new List<Expression<Func<T, bool>>>();
        }

        public TableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            // Each Where returns a new query with a copied list, so one base query can be narrowed
            // in several ways.
            return new TableQuery<T>(mConnection, mMapping, mPredicates.Concat(new[] { predicate }).ToList());
        }

        public T FirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            return Where(predicate).FirstOrDefault();
        }

        public T FirstOrDefault()
        {
            // The limit runs in SQL; when the predicates run in memory, any non-empty limit means
            // the first row only.
            return Execute(" limit 1").FirstOrDefault();
        }

        public int Count(Expression<Func<T, bool>> predicate)
        {
            return Where(predicate).Count();
        }

        public int Count()
        {
            // Every matching row is loaded and counted in memory; no count query is sent.
            return Execute("").Count;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Execute("").GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<T> Execute(string limit)
        {
            string sql = "select * from " + TableMapping.Quote(mMapping.TableName);
            var args = new List<object>();
            try
            {
                // Each predicate is put in parentheses, so an "or" inside one cannot bind across
                // the "and" that joins them.
                if (mPredicates.Count > 0)
                    sql += " where " + string.Join(" and ", mPredicates.Select(p => "(" + Translate(p.Body, args) + ")"));
            }
            catch (NotSupportedException)
            {
                // If any one predicate fails to translate, all of them run in memory on every row
                // and the arguments gathered so far are dropped. Comparisons here are C#'s, so the
                // mapping's collations do not apply.
                var rows = mConnection.Query<T>("select * from " + TableMapping.Quote(mMapping.TableName));
                var tests = mPredicates.Select(p => p.Compile()).ToList();
                var kept = rows.Where(row => tests.All(test => test(row)));
                return (limit.Length > 0 ? kept.Take(1) : kept).ToList();
            }
            return mConnection.Query<T>(sql + limit, args.ToArray());
        }

        private string Translate(Expression e, List<object> args)
        {
            // A subexpression that does not use the row is evaluated now and sent as a parameter:
            // x => x.Id == id gives "Id" = ? with id's value in args.
            if (!ReferencesParameter(e))
            {
                object value = Expression.Lambda(e).Compile().DynamicInvoke();
                // Null is written as a literal so that == null can become "is null" below.
                if (value == null) return "null";
                args.Add(value);
                return "?";
            }
            switch (e)
            {
                // Only a direct member of the row maps to a column; x.A.B or an unmapped member
                // sends the whole query to memory.
                case MemberExpression m when m.Expression is ParameterExpression:
                    var col = mMapping.FindColumn(m.Member.Name);
                    if (col == null) throw new NotSupportedException(m.Member.Name);
                    // The mapping's collation applies even where the table was created without it.
                    return TableMapping.Quote(col.Name) + (string.IsNullOrEmpty(col.Collation) ? "" : " collate " + col.Collation);
                // Conversions are dropped, so an enum or nullable compared with a constant
                // compares the bare column.
                case UnaryExpression u when u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked:
                    return Translate(u.Operand, args);
                case UnaryExpression u when u.NodeType == ExpressionType.Not:
                    return "not (" + Translate(u.Operand, args) + ")";
                case BinaryExpression b:
                    // Left is translated before right, so the "?" marks are added to args in the
                    // order they appear in the SQL.
                    string left = Translate(b.Left, args), right = Translate(b.Right, args);
                    // SQL's "= null" is never true, so x.Name == null must become "is null".
                    if (right == "null" && (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.NotEqual))
                        return left + (b.NodeType == ExpressionType.Equal ? " is null" : " is not null");
                    return "(" + left + " " + Operator(b.NodeType) + " " + right + ")";
                default:
                    throw new NotSupportedException(e.NodeType.ToString());
            }
        }

        private static string Operator(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Equal: return "=";
                case ExpressionType.NotEqual: return "<>";
                case ExpressionType.LessThan: return "<";
                case ExpressionType.LessThanOrEqual: return "<=";
                case ExpressionType.GreaterThan: return ">";
                case ExpressionType.GreaterThanOrEqual: return ">=";
                case ExpressionType.AndAlso: return "and";
                case ExpressionType.OrElse: return "or";
                // Any other node, such as arithmetic, sends the query to memory.
                default: throw new NotSupportedException(type.ToString());
            }
        }

        private static bool ReferencesParameter(Expression e)
        {
            var finder = new ParameterFinder();
            finder.Visit(e);
            return finder.Found;
        }

        private class ParameterFinder : ExpressionVisitor
        {
            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                Found = true;
                return node;
            }
        }
    }
}
