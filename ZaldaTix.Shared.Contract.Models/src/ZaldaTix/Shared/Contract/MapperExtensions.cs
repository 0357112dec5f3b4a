using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract
{
    /// <summary>
    /// Maps between contracts and entities through one AutoMapper configuration, built on first
    /// use. Its maps are found by reflection: every XContract whose entity X is in
    /// ZaldaTix.Shared.Data.Models maps both ways, every [MapFrom] and [MapTo] adds its direction,
    /// and every entity maps onto itself (scalar properties only), which copies a detached entity
    /// onto a tracked one without touching the tracked navigations. An empty Guid in the source is
    /// not written over a Guid member of the destination, so a new entity keeps the key it gives itself.
    /// </summary>
    public static class MapperExtensions
    {
        private static readonly Lazy<MapperConfiguration> configuration = new Lazy<MapperConfiguration>(Build);
        private static readonly Lazy<IMapper> mapper = new Lazy<IMapper>(() => configuration.Value.CreateMapper());

        private static IMapper Mapper => mapper.Value;

        private static MapperConfiguration Build()
        {
            var entities = typeof(Item).Assembly.GetTypes()
                .Where(t => t.Namespace == typeof(Item).Namespace && t.IsPublic && t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .ToDictionary(t => t.Name);
            var pairs = new HashSet<(Type, Type)>();
            foreach (var contract in typeof(BaseContract).Assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract))
            {
                if (contract.Name.EndsWith("Contract") && entities.TryGetValue(contract.Name.Substring(0, contract.Name.Length - "Contract".Length), out var entity))
                {
                    pairs.Add((entity, contract));
                    pairs.Add((contract, entity));
                }
                foreach (var from in contract.GetCustomAttributes<MapFromAttribute>(false))
                    pairs.Add((from.Type, contract));
                foreach (var to in contract.GetCustomAttributes<MapToAttribute>(false))
                    pairs.Add((contract, to.Type));
            }
            return new MapperConfiguration(cfg =>
            {
                // Printer.Image and Item.Image are stored as bytes and travel as Base64 text.
                cfg.CreateMap<byte[], string>().ConvertUsing(b => b == null ? null : Convert.ToBase64String(b));
                cfg.CreateMap<string, byte[]>().ConvertUsing(s => string.IsNullOrEmpty(s) ? null : Convert.FromBase64String(s));
                foreach (var (source, destination) in pairs)
                    cfg.CreateMap(source, destination, MemberList.None).ForAllMembers(KeepGuid);
                foreach (var entity in entities.Values)
                    cfg.CreateMap(entity, entity, MemberList.None)
                        .ForAllMembers(m => { if (!IsScalar(m.DestinationMember)) m.Ignore(); else KeepGuid(m); });
            });
        }

        private static Type MemberType(MemberInfo member)
        {
            var type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
            return Nullable.GetUnderlyingType(type) ?? type;
        }

        private static bool IsScalar(MemberInfo member)
        {
            var type = MemberType(member);
            return type.IsValueType || type == typeof(string) || type == typeof(byte[]);
        }

        private static void KeepGuid(IMemberConfigurationExpression member)
        {
            if (MemberType(member.DestinationMember) == typeof(Guid))
                member.Condition((source, destination, value) => !Guid.Empty.Equals(value));
        }

        public static T MapToModel<T>(this object src)
        {
            return src == null ? default : (T)Mapper.Map(src, src.GetType(), typeof(T));
        }

        /// <summary>
        /// Copies src onto dest, which keeps its identity (and so its change tracking).
        /// </summary>
        public static T MapToModel<T>(this object src, T dest)
        {
            return src == null ? dest : (T)Mapper.Map(src, dest, src.GetType(), typeof(T));
        }

        public static T MapToContract<T>(this object src)
        {
            return src.MapToModel<T>();
        }

        public static IEnumerable<T> MapToContracts<T>(this IEnumerable src)
        {
            return src?.Cast<object>().Select(MapToContract<T>).ToList();
        }

        /// <summary>
        /// Stays a query: the projection runs in the database.
        /// </summary>
        public static IQueryable<TD> SelectTo<TS, TD>(this IQueryable<TS> src)
        {
            return src.ProjectTo<TD>(configuration.Value);
        }

        public static IQueryable<TD> SelectTo<TD>(this IQueryable src)
        {
            return src.ProjectTo<TD>(configuration.Value);
        }
    }
}
