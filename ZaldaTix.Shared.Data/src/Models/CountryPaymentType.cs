/*
 * Defines a global, not company-scoped, link that pairs a payment type with a country, each by a
 * required int key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    [DataScope(DataScope.Global)]
    public class CountryPaymentType : EntityBase
    {
        #region Properties
        /// <summary>
        /// The int key is not generated by the database and has no initializer, so the caller must
        /// assign a unique value before saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public int CountryPaymentTypeID { get; set; }

        [Required]
        public int PaymentTypeID { get; set; }

        public PaymentType PaymentType { get; set; }

        [Required]
        public int CountryID { get; set; }

        public Country Country { get; set; }

        #endregion
    }
}
