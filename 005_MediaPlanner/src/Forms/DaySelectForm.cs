using System;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks one date (a specific day column of the tariff grid).
    /// </summary>
    public partial class DaySelectForm : Form
    {
        public DaySelectForm()
        {
            InitializeComponent();
        }

        public DateTime Day
        {
            get { return calendar.SelectionStart.Date; }
            set { calendar.SetDate(value); }
        }
    }
}
