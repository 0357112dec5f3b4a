/*
 * Empty action filter attribute; it overrides no filter method and only marks its target.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace ZaldaTix.Shared.API.Filters
{
	public class BypassTenantIdentifierAttribute : ActionFilterAttribute
	{
		public BypassTenantIdentifierAttribute()
		{
		}
	}
}
