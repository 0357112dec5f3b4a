/*
 * Gives four optional identifiers value equality: two instances match only when all four Guid?
 * values match, with two nulls counting as equal. The operators, Equals overloads and hash code
 * all follow this rule, so instances behave consistently as dictionary keys or set members.
 */
using System;

namespace ZaldaTix.Local.Common
{
    public class TenantIdentifierSetting : IEquatable<TenantIdentifierSetting>
    {
        public Guid? LocationTenantID { get; set; }
        public Guid? CompanyTenantID { get; set; }
        public Guid? LocationID { get; set; }
        public Guid? CompanyID { get; set; }

        public static bool operator ==(TenantIdentifierSetting obj1, TenantIdentifierSetting obj2)
        {
            // Testing the left operand first avoids calling Equals on null; null == null yields
            // true.
            if (obj1 is null)
            {
                return obj2 is null;
            }

            return obj1.Equals(obj2);
        }

        public static bool operator !=(TenantIdentifierSetting obj1, TenantIdentifierSetting obj2) => !(obj1 == obj2);

        public bool Equals(TenantIdentifierSetting other)
        {
            if (other is null)
            {
                return false;
            }
            else if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (LocationTenantID.Equals(other.LocationTenantID) && CompanyTenantID.Equals(other.CompanyTenantID)
                && CompanyID.Equals(other.CompanyID) && LocationID.Equals(other.LocationID))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj) => Equals(obj as TenantIdentifierSetting);

        /// <summary>
        /// Combines exactly the fields Equals compares, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(LocationTenantID, CompanyTenantID, CompanyID, LocationID);
    }
}
