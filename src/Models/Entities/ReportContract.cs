/*
 * Named contract together with the services linked to it through the join table.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TelerikAggregate.Models.Entities
{
    public class ReportContract
    {
        public int ContractId { get; set; }
        public string Name { get; set; }
        public virtual ICollection<ReportService> Services { get; set; }
    }
}
