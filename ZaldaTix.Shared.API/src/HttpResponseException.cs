/*
 * Defines exceptions that carry an error kind, a status number defaulting to 400 and an optional
 * extra value.
 */
using System;

namespace ZaldaTix.Shared.API
{
    public class HttpResponseException : Exception
    {
        public int Status { get; set; } = 400;

        /// <summary>
        /// A call that passes only the error kind binds here, which leaves Message at the base
        /// default and AdditionValue null.
        /// </summary>
        public HttpResponseException(ErrorType errorType) => ErrorType = errorType;
        
        public HttpResponseException(ErrorType errorType, string message = null, object additionValue = null, int status = 400) :base(message)
        {
            ErrorType = errorType;
            Status = status;
            AdditionValue = additionValue;
        }

        public ErrorType ErrorType { get; set; }

        public object AdditionValue { get; set; }
    }


    public class InvalidActionException : HttpResponseException
    {
        /// <summary>
        /// The status stays at the default 400.
        /// </summary>
        public InvalidActionException(string message, object additionValues = null) : base(ErrorType.Operation,
            message, additionValues)
        {
        }
    }
}
