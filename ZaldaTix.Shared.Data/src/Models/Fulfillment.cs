/*
 * Defines an abstract base for fulfillment records with a Guid key created in code, type and
 * status enums, start and end times and notes. Being abstract, it is only instantiated through
 * derived types.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public abstract class Fulfillment : EntityBase
    {
        #region Associations
        [Key]
        [DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)]
        [Required]
        public Guid FulfillmentID { get; set; } = Guid.NewGuid();
        #endregion
        #region properties

        /// <summary>
        /// Start and end are plain DateTime without an offset, unlike the DateTimeOffset fields on
        /// other entities.
        /// </summary>
        public DateTime FulfillmentStartTime { get; set; }

        public FulfillmentType FulfillmentType { get; set; }

        public DateTime FulfillmentEndTime { get; set; }

        public string Notes { get; set; }

        public FulfillmentStatus FulfillmentStatus { get; set; }
        #endregion
    }
}
