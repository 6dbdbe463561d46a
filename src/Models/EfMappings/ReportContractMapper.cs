/*
 * Maps ReportContract to intranet_report_contracts and links contracts and services many-to-many
 * through intranet_report_service_contract.
 */
using System.Data.Entity.ModelConfiguration;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models.EfMappings
{
    public class ReportContractMapper: EntityTypeConfiguration<ReportContract>
    {
        public ReportContractMapper()
        {
            ToTable("intranet_report_contracts");

            HasKey(x => x.ContractId);

            Property(x => x.Name)
                .HasColumnName("Name")
                .IsRequired();

            HasMany(x => x.Services).WithMany(x => x.Contracts)
                .Map(m =>
                         {
                             // The left key is this side's contract id and the right key is the
                             // service id; both columns exist only in the join table.
                             m.MapLeftKey("ContractId");
                             m.MapRightKey("ServiceId");

                             m.ToTable("intranet_report_service_contract");
                         });
        }
    }
}
