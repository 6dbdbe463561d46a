/*
 * Maps ReportService to intranet_report_services with a required Name; its link to contracts is
 * configured from the contract side.
 */
using System.Data.Entity.ModelConfiguration;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models.EfMappings
{
    public class ReportServiceMapper: EntityTypeConfiguration<ReportService>
    {
        public ReportServiceMapper()
        {
            ToTable("intranet_report_services");
            HasKey(x => x.ServiceId);

            Property(x => x.Name)
                .HasColumnName("Name")
                .IsRequired();
        }
    }
}
