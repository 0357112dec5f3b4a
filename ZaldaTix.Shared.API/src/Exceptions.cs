/*
 * Defines HTTP error exceptions that fix a status code and error type, and an action filter that
 * turns them into responses. When an action throws an HttpResponseException, the filter returns
 * its message, status, error type and extra value as the body with that status and marks it
 * handled. Any other exception gets a 500 result but stays unhandled, and the two cases are logged
 * as Debug and Error respectively.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Shared.API
{
    public class ModelInvalidException : HttpResponseException
    {
        /// <summary>
        /// Validation errors map to 400 with no default message.
        /// </summary>
        public ModelInvalidException(string message = null, object additionValue = null) : base(ErrorType.Validation, message, additionValue, 400)
        {
        }
    }
    public class NotFoundException : HttpResponseException
    {
        public NotFoundException(string message = "Not Found", object additionValue = null) : base(ErrorType.Operation, message, additionValue, 404)
        {
        }
    }
    class RequiredPermissionException : HttpResponseException
    {
        public RequiredPermissionException(object additionValue = null) : base(ErrorType.Operation, "Required Permission", additionValue, 403)
        {
        }
    }
    public class UnauthorizedException : HttpResponseException
    {
        public UnauthorizedException(string message = "Unauthorized", object additionValue = null) : base(ErrorType.Operation, message, additionValue, 401)
        {
        }
    }



    public class HttpResponseExceptionFilter : IActionFilter, IOrderedFilter
    {
        /// <summary>
        /// Action filters with a higher Order run later before the action and earlier after it, so
        /// this one sees the action's exception before most other filters.
        /// </summary>
        public int Order { get; set; }
        = int.MaxValue - 10;

        public void OnActionExecuting(ActionExecutingContext context)
        {
            // Not used 
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
            if (context.Exception != null)
            {
                var logService = context.HttpContext.RequestServices.GetService(typeof(ILogService)) as ILogService;
                if (context.Exception is HttpResponseException exception)
                {
                    var res = new
                    {
                        Message = exception.Message,
                        Status = exception.Status,
                        ErrorType = exception.ErrorType,
                        AdditionValue = exception.AdditionValue

                    };
                    context.Result = new ObjectResult(res)
                    {
                        StatusCode = exception.Status,
                    };
                    context.ExceptionHandled = true;
                    logService.WriteAsync(LogType.Debug, "API", "API", context.HttpContext.Request.Path, exception);
                }
                else
                {
                    context.Result = new ObjectResult(context.Exception)
                    {
                        StatusCode = (int)HttpStatusCode.InternalServerError
                    };
                    // Leaving the exception unhandled lets it keep propagating to later exception
                    // handling.
                    context.ExceptionHandled = false;
                    logService.WriteAsync(LogType.Error, "API", "API", context.HttpContext.Request.Path, context.Exception);
                }

            }
        }
    }
}
