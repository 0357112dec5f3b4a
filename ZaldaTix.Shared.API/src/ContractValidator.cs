/*
 * Reflects over the ZaldaTix.Shared.API assembly and flags public controller actions whose
 * parameter or return type is IActionResult or a ZaldaTix.Shared.Data.Models type, also when it
 * appears as a generic argument. ValidateController walks controllers and then their methods,
 * writing one line per failure and folding the results into one flag, so every failure is reported
 * before the run ends.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZaldaTix.Shared.API
{
    /// <summary>
    /// Checks at startup that controller actions do not take or return IActionResult or model types
    /// from ZaldaTix.Shared.Data.Models.
    /// </summary>
    public static class ContractValidator
    {
        /// <summary>
        /// Every progress, failure and exception message goes through this delegate, which defaults
        /// to the console.
        /// </summary>
        private static Action<string> Write = Console.WriteLine;

        public static void ValidateController(bool isSilentMode)
        {
            Write("Start validate ZaldaTix.Shared.API.");
            try
            {
                var result = true;
                // Only types that are not compiler-generated and whose direct base is exactly
                // ControllerBase are checked, so a controller deriving through an intermediate
                // class is not matched.
                foreach (var controller in Assembly.Load("ZaldaTix.Shared.API").GetTypes().Where(t =>
                    t.GetCustomAttribute(typeof(CompilerGeneratedAttribute), true) == null &&
                    t.BaseType == typeof(ControllerBase)).ToList())
                {
                    Write.Invoke($@"Validate controller {controller.Name} ");
                    var customAttribute = controller.GetCustomAttribute(typeof(ApiExplorerSettingsAttribute));
                    if (customAttribute != null && ((ApiExplorerSettingsAttribute)customAttribute).IgnoreApi) continue;
                    // Without DeclaredOnly, public instance methods inherited from base classes
                    // are checked too.
                    foreach (var methodInfo in controller.GetMethods(BindingFlags.Instance |
                        BindingFlags.Public).ToArray())
                    {
                        customAttribute = methodInfo.GetCustomAttribute(typeof(ApiExplorerSettingsAttribute));
                        if (customAttribute != null && ((ApiExplorerSettingsAttribute)customAttribute).IgnoreApi) continue;

                        foreach (var parameterInfo in methodInfo.GetParameters())
                            if (!IsFreindlyType(parameterInfo.ParameterType))
                            {
                                Write.Invoke(
                    $@"Validate parameter {parameterInfo.Name} : failed");
                                result = false;
                            }
                        if (!IsFreindlyType(methodInfo.ReturnType))
                        {
                            Write.Invoke(
                    $@"Validate method {methodInfo.Name} Return type : failed");
                            result = false;
                        }
                    }
                }

                // In silent mode failures are only written; otherwise any failure throws, but only
                // after all controllers have been visited.
                if (!isSilentMode && !result)
                    throw (new Exception("Validation Telratra.Server failed"));
            }
            catch (Exception exception)
            {
                Write.Invoke(exception.Message);
                throw;
            }
        }

        private static bool IsFreindlyType(Type type)
        {
            // Only the exact IActionResult interface is rejected here, not classes that implement
            // it.
            if (type == typeof(IActionResult)) return false;
            if (type.IsGenericType)
                foreach (var subType in type.GetGenericArguments())
                    if (!IsFreindlyType(subType)) return false;

            // A generic type passes once all its arguments have passed, so Task<IActionResult>
            // fails above and Task<int> passes. Non-generic types with a TypeCode other than
            // Object, such as int, string or DateTime, also pass.
            if (type.IsGenericType || Type.GetTypeCode(type) != TypeCode.Object) return true;
            var fullNameChild = $"ZaldaTix.Shared.Data.Models.{type.Name}";
            // The match uses the type's own Name. ZaldaTix.Shared.Data.Models.Foo and Foo[] from
            // that namespace both fail, while a type nested in another class there does not match.
            if (type.FullName == fullNameChild) return false;
            return true;
        }
    }
}
