using System;

namespace ZaldaTix.Shared.Contract
{
    /// <summary>
    /// Declares a map from the given type to the contract this attribute is on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MapFromAttribute : Attribute
    {
        public MapFromAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
