using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
    public partial class ArrangeLostPhonogramsForm : Form
    {
        private MediaPlannerControl component;
        private PhonogramArrangeType arrangeType;

        private IContainer components = null;
        private ComboBox actionComboBox;
        private Button okButton;
        private Label label1;
        private ComboBox NetworksList;
        private Label ScheduleLabel;
        private Label label2;
        private ComboBox SchedulesList;

        /// <summary>
        /// Конструктор формы
        /// </summary>
        /// <param name="component">Элемент управления</param>
        /// <param name="curSchedId">
        /// Если задан параметр curSchedId, то список каналов 
        /// неактивен и в нём выбирается элемент с указанным Id
        /// </param>
        public ArrangeLostPhonogramsForm(MediaPlannerControl component, int? curSchedId)
        {
            InitializeComponent();

            this.component = component;
            var networks = component.DataAccessor.GetNetworks();
            NetworksList.ValueMember = "Id";
            NetworksList.DisplayMember = "Name";
            NetworksList.DataSource = networks;
            if (curSchedId != null)
            {
                NetworksList.SelectedValue = curSchedId.Value;
                NetworksList.Enabled = false;
            }

            // Если в списке каналов нет ни одного канала,
            // запрещаем нажатие кнопки ОК
            okButton.Enabled = okButton.Enabled && networks != null && networks.Count > 0;
        }

        #region Event handlers
        private void okButton_Click(object sender, EventArgs e)
        {
            switch (actionComboBox.SelectedIndex)//Определяем выбранное действие
            {
                case 0://Ничего не делаем
                    arrangeType = PhonogramArrangeType.DoNothig;
                    break;
                case 1://Удаляем
                    arrangeType = PhonogramArrangeType.Delete;
                    break;
                case 2://Сдвигаем ближайшему по ставке
                    arrangeType = PhonogramArrangeType.MoveNearest;
                    break;
                case 3://Сдвигает вперед со сдвигов в расписании (Хак )
                    arrangeType = PhonogramArrangeType.MoveForward;
                    break;
            }
            //Выводим в лог информацию о сдвиге
            var sb = new StringBuilder();
            sb.Append("@ Relocating spots @ ");
            sb.AppendFormat("Network={0}({1}), ", CurrentNetwork.Id, CurrentNetwork.Name);
            sb.AppendFormat("Schedule={0}({1}), ", CurrentSchedule.Id, CurrentSchedule.Name);
            sb.AppendFormat("Action={0}", arrangeType);
            component.WriteLog(sb.ToString(), Actions.Cool);
            DialogResult = DialogResult.OK;
        }
        
        private void ArrangeLostPhonogramsForm_Load(object sender, EventArgs e)
        {
            switch (ArrangeType)
            {
                case PhonogramArrangeType.DoNothig://Ничего не делаем
                    actionComboBox.SelectedIndex = 0;
                    break;
                case PhonogramArrangeType.Delete://Удаляем
                    actionComboBox.SelectedIndex = 1;
                    break;
                case PhonogramArrangeType.MoveNearest://Сдвигаем ближайшему по ставке
                    actionComboBox.SelectedIndex = 2;
                    break;
                case PhonogramArrangeType.MoveForward://Сдвигает вперед со сдвигов в расписании (Хак )
                    actionComboBox.SelectedIndex = 3;
                    break;
            }
        }
        #endregion
        #region Properties
        public PhonogramArrangeType ArrangeType
        {
            get { return arrangeType; }
            set { arrangeType = value; }
        }

        public Network CurrentNetwork
        {
            get { return (Network)NetworksList.SelectedItem; }
        }

        public Schedule CurrentSchedule
        {
            get { return (Schedule)SchedulesList.SelectedItem; }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// При выборе канала пользователем, заполняем список РП
        /// </summary>
        private void OnNetworkChanged(object sender, EventArgs e)
        {
            var network = this.CurrentNetwork;
            var schedules = new List<Schedule>();
            foreach (Schedule schedule in component.DataAccessor.GetSchedulesByNetwork(network))
            { schedules.Add(schedule); }
            SchedulesList.ValueMember = "Id";
            SchedulesList.DisplayMember = "Name";
            SchedulesList.DataSource = schedules;
            okButton.Enabled = schedules != null && schedules.Count > 0;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ArrangeLostPhonogramsForm));
            this.actionComboBox = new ComboBox();
            this.okButton = new Button();
            this.label1 = new Label();
            this.NetworksList = new ComboBox();
            this.ScheduleLabel = new Label();
            this.label2 = new Label();
            this.SchedulesList = new ComboBox();
            this.SuspendLayout();
            // 
            // actionComboBox
            // 
            this.actionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.actionComboBox.FormattingEnabled = true;
            this.actionComboBox.Items.AddRange(new object[] {
                resources.GetString("actionComboBox.Items"),
                resources.GetString("actionComboBox.Items1"),
                resources.GetString("actionComboBox.Items2"),
                resources.GetString("actionComboBox.Items3")});
            resources.ApplyResources(this.actionComboBox, "actionComboBox");
            this.actionComboBox.Name = "actionComboBox";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // NetworksList
            // 
            this.NetworksList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.NetworksList.FormattingEnabled = true;
            resources.ApplyResources(this.NetworksList, "NetworksList");
            this.NetworksList.Name = "NetworksList";
            this.NetworksList.SelectedIndexChanged += new EventHandler(this.OnNetworkChanged);
            // 
            // ScheduleLabel
            // 
            resources.ApplyResources(this.ScheduleLabel, "ScheduleLabel");
            this.ScheduleLabel.Name = "ScheduleLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // SchedulesList
            // 
            this.SchedulesList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SchedulesList.FormattingEnabled = true;
            resources.ApplyResources(this.SchedulesList, "SchedulesList");
            this.SchedulesList.Name = "SchedulesList";
            // 
            // ArrangeLostPhonogramsForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SchedulesList);
            this.Controls.Add(this.ScheduleLabel);
            this.Controls.Add(this.NetworksList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.actionComboBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArrangeLostPhonogramsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Load += new EventHandler(this.ArrangeLostPhonogramsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
