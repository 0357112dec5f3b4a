/*
 * Adds SpaFallbackMiddleware to the pipeline with an options object; a null argument gets default
 * options, whose constructor sets the "/api" prefix and "/" rewrite path.
 */
using Microsoft.AspNetCore.Builder;

namespace ZaldaTix.Shared.API.Middleware
{
	public static class SpaFallbackExtensions
	{
		public static IApplicationBuilder UseSpaFallback(this IApplicationBuilder builder, SpaFallbackOptions options)
		{
			if (options == null)
			{
				options = new SpaFallbackOptions();
			}

			return builder.UseMiddleware<SpaFallbackMiddleware>(options);
		}
	}

	public class SpaFallbackOptions
	{
		public SpaFallbackOptions()
		{
			ApiPathPrefix = "/api";
			RewritePath = "/";
		}

		public string ApiPathPrefix { get; set; }
		public string RewritePath { get; set; }
	}
}
