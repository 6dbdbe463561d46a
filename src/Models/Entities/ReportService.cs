/*
 * Named service together with the contracts linked to it, forming the other side of the contract
 * link.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelerikAggregate.Models.Entities
{
    public class ReportService
    {
        public int ServiceId { get; set; }
        public string Name { get; set; }
        public virtual ICollection<ReportContract> Contracts { get; set; }
    }
}
