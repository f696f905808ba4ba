using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Shows the users of the planner with their roles (sales manager, chief, traffic manager).
    /// </summary>
    public partial class ManagersForm : Form
    {
        public ManagersForm(MediaPlannerControl component)
        {
            InitializeComponent();
            component.DataAccessor.ClearUsersCache();
            var users = component.DataAccessor.GetUsers();
            foreach (User user in users)
                foreach (UserGroup group in component.DataAccessor.GetGroupsOfUser(user))
                    user.AddToGroup(group);
            usersGrid.DataSource = users;
        }
    }
}
