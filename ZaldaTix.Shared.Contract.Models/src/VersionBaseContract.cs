/*
 * Declares the abstract version contract, stored as separate integer major, minor and patch parts.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Abstract base for a version number.
    /// </summary>
    public abstract class VersionBaseContract : BaseContract
    {
        public virtual int VersionID { get; set; }
        public virtual int Major { get; set; }
        public virtual int Minor { get; set; }
        public virtual int Patch { get; set; }
        /// <summary>
        /// Prerelease is only a flag; no prerelease label is kept.
        /// </summary>
        public virtual bool Prerelease { get; set; }
    }
}
