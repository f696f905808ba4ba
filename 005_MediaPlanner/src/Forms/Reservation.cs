using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Asks for how many days a plan is reserved.
    /// </summary>
    public partial class Reservation : Form
    {
        public Reservation()
        {
            InitializeComponent();
        }

        public int? ReservationTerm
        {
            get { return (int)termUpDown.Value; }
            set { if (value.HasValue) termUpDown.Value = value.Value; }
        }
    }
}
