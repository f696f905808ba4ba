/*
 * Holds one imported record as settable text properties plus a date, and can be built empty or as
 * a copy of another item.
 */
using System;

namespace Solrovan.DbImport
{
    public class DbImportItem
    {
        public DbImportItem() { }

        /// <summary>
        /// Copies each of the eleven properties from src, which must not be null; the strings end
        /// up shared with src and Date is copied by value.
        /// </summary>
        public DbImportItem(DbImportItem src)
        {
            Sender = src.Sender;
            Receiver = src.Receiver;
            Name = src.Name;
            Subject = src.Subject;
            Body = src.Body;
            AgencyName = src.AgencyName;
            AgencyCategory = src.AgencyCategory;
            AgencyService = src.AgencyService;
            AgencyPriority = src.AgencyPriority;
            AgencyTag = src.AgencyTag;
            Date = src.Date;
        }

        public string Sender { get; set; }
        public string Receiver { get; set; }
        public string Name { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string AgencyName { get; set; }
        public string AgencyCategory { get; set; }
        public string AgencyService { get; set; }
        public string AgencyPriority { get; set; }
        public string AgencyTag { get; set; }
        public DateTime Date { get; set; }
    }
}
