/*
 * Maps EmployeeReport onto intranet_report_employees, with Created and Hours required and each
 * report tied to exactly one service and one contract.
 */
using System.Data.Entity.ModelConfiguration;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models.EfMappings
{
    public class EmployeeReportMapper
        : EntityTypeConfiguration<EmployeeReport>
    {
        public EmployeeReportMapper()
        {
            ToTable("intranet_report_employees");

            HasKey(x => x.EmployeeReportId);

            Property(x => x.Comment)
                .HasColumnName("Comment");

            Property(x => x.Created)
                .HasColumnName("Created")
                .IsRequired();

            Property(x => x.Hours)
                .HasColumnName("Hours")
                .IsRequired();

            // WithMany() takes no argument because ReportService and ReportContract hold no
            // collection of reports; ServiceId and ContractId carry the keys.
            HasRequired(x => x.Service).WithMany().HasForeignKey(x => x.ServiceId);
            HasRequired(x => x.Contract).WithMany().HasForeignKey(x => x.ContractId);
        }
    }
}
