// Stand-in for the grid library's GridModel, which no registry here serves: only the member that
// this site calls.
using System.Collections;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// The rows that an action hands to GridActionAttribute.
    /// </summary>
    public class GridModel
    {
        public IEnumerable Data { get; set; }
    }
}
