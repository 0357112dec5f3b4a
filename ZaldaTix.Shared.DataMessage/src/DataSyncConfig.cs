/*
 * Stores a sync on/off flag and a seconds value, and gives the type value equality, so instances
 * with the same two values compare equal and hash alike.
 */
using System;

namespace ZaldaTix.Shared.DataMessage
{
    public class DataSyncConfig : IEquatable<DataSyncConfig>
    {
        public bool Enable { get; set; }
        
        public int SyncRecordShouldBeMarkedInSeconds { get; set; }

       

         /// <summary>
         /// A null left operand is handled here, because calling Equals on null would throw; two
         /// nulls compare equal.
         /// </summary>
         public static bool operator == (DataSyncConfig obj1, DataSyncConfig obj2)
        {
            if (obj1 is null)
            {
                return obj2 is null;
            }
            return obj1.Equals(obj2);
        }
        public static bool operator != (DataSyncConfig obj1, DataSyncConfig obj2)
        {
            return !(obj1 == obj2);
        }
        
        public bool Equals(DataSyncConfig other)
        {
            if (other is null)
            {
                return false;
            }
          
            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Equal only when both the flag and the seconds value match.
            if (Enable.Equals(other.Enable))
                return SyncRecordShouldBeMarkedInSeconds.Equals(other.SyncRecordShouldBeMarkedInSeconds);

            return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DataSyncConfig);
        }


        /// <summary>
        /// Uses the same two fields that Equals compares, so equal instances get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Enable, SyncRecordShouldBeMarkedInSeconds);
        }

    }
}
