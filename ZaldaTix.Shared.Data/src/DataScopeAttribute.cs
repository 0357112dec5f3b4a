/*
 * An attribute allowed only on classes. It stores one DataScope value, which the get-only property
 * then exposes.
 */
using System;

namespace ZaldaTix.Shared.Data
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DataScopeAttribute : Attribute
    {
        public DataScopeAttribute(DataScope dataScope)
        {
            DataScope = dataScope;
        }

        public DataScope DataScope { get; }
    }
}
