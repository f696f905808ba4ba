/*
 * Shows each network as a top-level tree node with its schedules as child nodes. When a schedule
 * node is confirmed, by OK or by a double-click on a node, the form exposes that schedule and its
 * parent network through Network and Schedule.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks a schedule in a tree of networks and their schedules.
    /// </summary>
    public partial class AdvancedScheduleSelector : Form
    {
        public AdvancedScheduleSelector(MediaPlannerControl component, List<Network> networks)
        {
            InitializeComponent();
            foreach (Network network in networks)
            {
                // A network whose Id is -1 gets no node in the tree.
                if (network.Id == -1) continue;
                TreeNode node = schedulesTreeView.Nodes.Add(network.Name);
                node.Tag = network;
                foreach (Schedule schedule in component.DataAccessor.GetSchedulesByNetwork(network))
                    node.Nodes.Add(new TreeNode(schedule.Name) { Tag = schedule });
            }
            schedulesTreeView.ExpandAll();
        }

        public Network Network { get; private set; }
        public Schedule Schedule { get; private set; }

        private void okButton_Click(object sender, EventArgs e)
        {
            TreeNode node = schedulesTreeView.SelectedNode;
            // Network nodes and an empty selection are ignored and the dialog stays open. Only a
            // child node passes, and its Parent's Tag holds the Network.
            if (node == null || !(node.Tag is Schedule)) return;
            Schedule = (Schedule)node.Tag;
            Network = (Network)node.Parent.Tag;
            DialogResult = DialogResult.OK;
        }
    }
}
