/*
 * SearchTerm is carried as data; ToDataRequest only wraps the given filter in a DataRequest.
 */
using System;
using System.Linq.Expressions;

namespace ZaldaTix.Shared.Data.Common
{
    public class SearchRequest
    {
        public string SearchTerm { get; set; }

        public DataRequest<T> ToDataRequest<T>(Expression<Func<T, bool>> where)
        {
            return new DataRequest<T> { Where = where };
        }
    }
}
