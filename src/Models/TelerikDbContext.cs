/*
 * Entity Framework context over reports, contracts and services. Their tables, keys and links come
 * from the three mapper classes added when the model is built.
 */
using System.Data.Entity;
using TelerikAggregate.Models.EfMappings;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Models
{
    public class TelerikDbContext : DbContext
    {
        public DbSet<EmployeeReport> EmployeeReports { get; set; }
        public DbSet<ReportContract> ReportContracts { get; set; }
        public DbSet<ReportService> ReportServices { get; set; }

        /// <summary>
        /// With the initializer set to null, Entity Framework neither creates nor checks the
        /// database, so the tables must already exist.
        /// </summary>
        public TelerikDbContext()
        {
            // disable codefirst initializer
            Database.SetInitializer<TelerikDbContext>(null);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new EmployeeReportMapper());
            modelBuilder.Configurations.Add(new ReportContractMapper());
            modelBuilder.Configurations.Add(new ReportServiceMapper());

            base.OnModelCreating(modelBuilder);
        }
    }
}
