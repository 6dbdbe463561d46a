/*
 * One employee report: when it was created, a comment, decimal hours and the keys of its contract
 * and service.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models.Entities
{
    public class EmployeeReport
    {
        public int EmployeeReportId { get; set; }
        public DateTime Created { get; set; }
        public string Comment { get; set; }
        public decimal Hours { get; set; }

        public int ContractId { get; set; }
        public int ServiceId { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can load these lazily through the ContractId and ServiceId
        /// keys.
        /// </summary>
        public virtual ReportContract Contract { get; set; }
        public virtual ReportService Service { get; set; }
    }
}
