/*
 * Holds a database version as a string key and a name.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DbVersionBaseContract : BaseContract
    {
        public virtual string VersionID { get; set; }
        public virtual string Name { get; set; }
    }
}
