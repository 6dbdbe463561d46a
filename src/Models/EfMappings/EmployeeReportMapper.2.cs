using System.Data.Entity.ModelConfiguration;

using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models.EfMappings
{
    public class EmployeeReportMapper : EntityTypeConfiguration<EmployeeReport>
    {
        public EmployeeReportMapper()
        {
            ToTable("intranet_employee_reports");

            // EmployeeReportId is the primary key, so it must be unique per report.
            HasKey(x => x.EmployeeReportId);

            Property(x => x.Created).HasColumnName("Created").IsRequired();
            // Comment may be null; Created and Hours cannot.
            Property(x => x.Comment).HasColumnName("Comment").IsOptional();
            Property(x => x.Hours).HasColumnName("Hours").IsRequired();

            // Each report must point to an existing service; services keep no collection of their
            // reports.
            HasRequired(x => x.Service).WithMany().HasForeignKey(x => x.ServiceId);
            HasRequired(x => x.Contract).WithMany().HasForeignKey(x => x.ServiceId);
        }
    }

    public class ReportServiceMapper : EntityTypeConfiguration<ReportService>
    {
        public ReportServiceMapper()
        {
            ToTable("intranet_report_services");

            HasKey(x => x.ServiceId);

            // Saving a service without a name fails.
            Property(x => x.Name).HasColumnName("Name").IsRequired();
        }
    }
}
