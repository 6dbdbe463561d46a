/*
 * Serves the start page and feeds the grid with employee reports. ReportGrid builds an Entity
 * Framework query that joins each report to its contract and service names and shapes each row as
 * a ReportGridVM. The grid receives the query itself, not a list, so the database is read only
 * after the action returns. For that reason the context lives in a field, and Dispose releases it.
 * InsertSomeTestingData seeds two contracts, two services and four reports using its own
 * short-lived context.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Telerik.Web.Mvc;
using TelerikAggregate.Models;
using TelerikAggregate.Models.Entities;

namespace TelerikAggregate.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Kept for the controller's lifetime so the deferred query from ReportGrid can still run
        /// while the result is written.
        /// </summary>
        private TelerikDbContext db;

        public ActionResult Index()
        {
            return View();
        }

        [GridAction]
        public ActionResult ReportGrid()
        {
            db = new TelerikDbContext();
            // Nothing is read yet; reading o.Contract.Name and o.Service.Name in the projection
            // becomes joins in the generated SQL.
            var query = db.EmployeeReports
                .Include(i => i.Service)
                .Include(i => i.Contract)
                .Select(o => new ReportGridVM
                                 {
                                     ReportId = o.EmployeeReportId,
                                     Comment = o.Comment,
                                     Contract = o.Contract.Name,
                                     Service = o.Service.Name,
                                     Created = o.Created,
                                     Hours = o.Hours
                                 });

            // The grid model wraps the unexecuted query, so rows are fetched from the database
            // only when it is enumerated.
            return View(new GridModel{Data = query});
        }

        /// <summary>
        /// Disposes ReportGrid's context once the grid's rows have been written.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && db != null)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InsertSomeTestingData()
        {
            using(var db = new TelerikDbContext())
            {
                db.ReportContracts.Add(new ReportContract { Name = "Contract1" });
                db.ReportContracts.Add(new ReportContract { Name = "Contract2" });

                db.ReportServices.Add(new ReportService { Name = "Service 1" });
                db.ReportServices.Add(new ReportService { Name = "Service 2" });
                // Saved first so contract and service rows exist before the reports below refer to
                // ContractId and ServiceId 1.
                db.SaveChanges();

                db.EmployeeReports.Add(new EmployeeReport { Comment = "Some comment", ContractId = 1, ServiceId = 1, Created = DateTime.Now, Hours = 1});
                db.EmployeeReports.Add(new EmployeeReport { Comment = "Some comment", ContractId = 1, ServiceId = 1, Created = DateTime.Now, Hours = 1 });
                db.EmployeeReports.Add(new EmployeeReport { Comment = "Some comment", ContractId = 1, ServiceId = 1, Created = DateTime.Now, Hours = 1 });
                db.EmployeeReports.Add(new EmployeeReport { Comment = "Some comment", ContractId = 1, ServiceId = 1, Created = DateTime.Now, Hours = 1 });
                db.SaveChanges();
            }
        }
    }

    /// <summary>
    /// Flat row shape for the grid, with contract and service reduced to their names.
    /// </summary>
    public class ReportGridVM
    {
        public int ReportId { get; set; }
        public DateTime Created { get; set; }
        public string Contract { get; set; }
        public string Service { get; set; }
        public decimal Hours { get; set; }
        public string Comment { get; set; }
    }
}
