using System;

namespace ZaldaTix.Shared.Contract
{
    /// <summary>
    /// Declares a map from the contract this attribute is on to the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MapToAttribute : Attribute
    {
        public MapToAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
