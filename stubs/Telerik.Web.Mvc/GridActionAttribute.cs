// Stand-in for the grid library's GridActionAttribute, which no registry here serves: it reads the
// request's filter, orderBy, page and size, applies them to the model's query and answers JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    public class GridActionAttribute : ActionFilterAttribute
    {
        private static readonly Dictionary<string, ExpressionType> Operators = new Dictionary<string, ExpressionType>
        {
            { "eq", ExpressionType.Equal }, { "ne", ExpressionType.NotEqual },
            { "lt", ExpressionType.LessThan }, { "le", ExpressionType.LessThanOrEqual },
            { "gt", ExpressionType.GreaterThan }, { "ge", ExpressionType.GreaterThanOrEqual }
        };

        /// <summary>
        /// Filters, counts, sorts and pages the GridModel's Data through Queryable, so that a query
        /// of Entity Framework does all of it in SQL, and answers {"data":[rows],"total":N}.
        /// </summary>
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var view = filterContext.Result as ViewResultBase;
            var model = view == null ? null : view.ViewData.Model as GridModel;
            if (model == null)
            {
                return;
            }

            var request = filterContext.HttpContext.Request;
            var query = model.Data.AsQueryable();
            var row = Expression.Parameter(query.ElementType, "row");
            if (!string.IsNullOrEmpty(request["filter"]))
            {
                // Name~op~value terms joined by ~and~.
                foreach (var term in request["filter"].Split(new[] { "~and~" }, StringSplitOptions.None))
                {
                    var parts = term.Split(new[] { '~' }, 3);
                    var property = Expression.Property(row, parts[0]);
                    var value = Parameter(Convert.ChangeType(parts[2], property.Type, CultureInfo.InvariantCulture), property.Type);
                    var test = parts[1] == "contains"
                        ? (Expression)Expression.Call(property, "Contains", null, value)
                        : Expression.MakeBinary(Operators[parts[1]], property, value);
                    query = Apply(query, "Where", Expression.Lambda(test, row));
                }
            }

            var total = query.Provider.Execute<int>(
                Expression.Call(typeof(Queryable), "Count", new[] { query.ElementType }, query.Expression));

            // EF pages only sorted queries, so a page without orderBy is sorted by the first column.
            var orderBy = request["orderBy"] ?? (request["size"] == null ? null : query.ElementType.GetProperties()[0].Name + "-asc");
            if (orderBy != null)
            {
                var parts = orderBy.Split('-');
                var key = Expression.Property(row, parts[0]);
                query = Apply(query, parts[1] == "desc" ? "OrderByDescending" : "OrderBy", Expression.Lambda(key, row), key.Type);
            }

            if (request["size"] != null)
            {
                var size = int.Parse(request["size"], CultureInfo.InvariantCulture);
                var page = int.Parse(request["page"] ?? "1", CultureInfo.InvariantCulture);
                query = Apply(query, "Skip", Parameter((page - 1) * size, typeof(int)));
                query = Apply(query, "Take", Parameter(size, typeof(int)));
            }

            filterContext.Result = new JsonResult { Data = new { data = query, total } };
        }

        /// <summary>
        /// A value read from a field, as a captured variable is, so that EF sends it as a parameter.
        /// </summary>
        private static Expression Parameter(object value, Type type)
        {
            var box = Activator.CreateInstance(typeof(StrongBox<>).MakeGenericType(type), value);
            return Expression.Field(Expression.Constant(box), "Value");
        }

        private static IQueryable Apply(IQueryable query, string method, Expression argument, params Type[] keyType)
        {
            var lambda = argument as LambdaExpression;
            return query.Provider.CreateQuery(Expression.Call(typeof(Queryable), method,
                new[] { query.ElementType }.Concat(keyType).ToArray(), query.Expression,
                lambda == null ? argument : Expression.Quote(lambda)));
        }
    }
}
