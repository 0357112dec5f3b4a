using System;
using System.Linq.Expressions;

namespace ZaldaTix.Shared.Data.Common
{
    /// <summary>
    /// Filter, order and page of a list query; a null member is not applied.
    /// </summary>
    public class DataRequest<T>
    {
        public Expression<Func<T, bool>> Where { get; set; }
        public Expression<Func<T, object>> OrderBy { get; set; }
        public Expression<Func<T, object>> OrderByDesc { get; set; }
        public int? Skip { get; set; }
        public int? Take { get; set; }
    }
}
