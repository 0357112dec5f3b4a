/*
 * builds problem-details error responses on three routes hidden from API docs; only the
 * development route exposes the caught exception's message and stack trace.
 */
using System;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;

namespace ZaldaTix.Shared.API.Controllers
{
     [ApiController]
     [ApiExplorerSettings(IgnoreApi = true)]
     public class ErrorController : ControllerBase
     {
          // this is the error handling controller.
          [Route("/error-local-development")]
          public IActionResult ErrorLocalDevelopment()
          {
               // null when the route is requested directly rather than re-executed after an
               // exception.
               var context = HttpContext.Features.Get<IExceptionHandlerFeature>();
               var errorMsg = "";
               if (context?.Error != null)
               {
                    errorMsg = context.Error.Message;
               }
               // the stack trace becomes the detail and the message the title, which is empty
               // without an exception.
               return Problem(context?.Error?.StackTrace, title: errorMsg);
          }

          [Route("/error-non-development")]
          public IActionResult ErrorNonDevelopment()
          {
               throw new InvalidOperationException("This shouldn't be invoked in non-development environments.");
          }

          [Route("/error")]
          public IActionResult Error()
          {
               // a default 500 response that carries no exception details.
               return Problem();
          }
     }
}
