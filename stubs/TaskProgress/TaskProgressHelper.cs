// Stand-in for the outside TaskProgress library's progress window (TaskProgressIndication).
// It needs Solrovan types, so it is compiled into Solrovan.csproj.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Solrovan;
using TaskProgress;

namespace TaskProgressIndication.Helpers
{
    /// <summary>
    /// One progress window at a time: a row per task of the batch with its title, status, text,
    /// progress bar and a Cancel button. Its bounds are kept in the layout node.
    /// </summary>
    public static class TaskProgressHelper
    {
        private static ProgressWindow _window;

        public static void ShowProgressWindow(ITaskBatch batch, IValueContainer layout_node)
        {
            CloseProgressWindow();
            _window = new ProgressWindow(batch, layout_node);
            _window.Show();
        }

        public static void CloseProgressWindow()
        {
            if (_window != null && !_window.IsDisposed)
            {
                _window.Close();
            }
            _window = null;
        }

        private class ProgressWindow : Form
        {
            private readonly ITaskBatch _batch;
            private readonly IValueContainer _layout;
            private readonly TableLayoutPanel _rows = new TableLayoutPanel();
            private readonly Timer _timer = new Timer();

            public ProgressWindow(ITaskBatch batch, IValueContainer layout_node)
            {
                _batch = batch;
                _layout = layout_node;
                Text = "Task Progress";
                Size = new Size(560, 240);
                StartPosition = FormStartPosition.CenterScreen;
                _rows.Dock = DockStyle.Fill;
                _rows.AutoScroll = true;
                _rows.ColumnCount = 4;
                _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140));
                _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                _rows.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
                Controls.Add(_rows);
                if (_layout != null && _layout.GetValue("Width") != null)
                {
                    StartPosition = FormStartPosition.Manual;
                    Bounds = new Rectangle(Convert.ToInt32(_layout.GetValue("Left")), Convert.ToInt32(_layout.GetValue("Top")),
                        Convert.ToInt32(_layout.GetValue("Width")), Convert.ToInt32(_layout.GetValue("Height")));
                }
                _batch.CollectionChanged += OnBatchChanged;
                _timer.Interval = 200;
                _timer.Tick += (s, e) => RefreshRows();
                _timer.Start();
                BuildRows();
            }

            private void OnBatchChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (InvokeRequired) BeginInvoke((Action)BuildRows);
                else BuildRows();
            }

            private void BuildRows()
            {
                _rows.SuspendLayout();
                _rows.Controls.Clear();
                _rows.RowCount = _batch.Count + 1;
                for (int i = 0; i < _batch.Count; i++)
                {
                    ITaskProgress task = _batch[i];
                    Button cancel = new Button { Text = "Cancel", Tag = task, Dock = DockStyle.Fill };
                    cancel.Click += (s, e) => { if (task.Cancellable != null) task.Cancellable.Cancel(); };
                    _rows.Controls.Add(new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft }, 0, i);
                    _rows.Controls.Add(new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft }, 1, i);
                    _rows.Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Maximum = 1000 }, 2, i);
                    _rows.Controls.Add(cancel, 3, i);
                    _rows.RowStyles.Add(new RowStyle(SizeType.Absolute, 28));
                }
                _rows.ResumeLayout();
                RefreshRows();
            }

            private void RefreshRows()
            {
                for (int i = 0; i < _batch.Count && i < _rows.RowCount - 1; i++)
                {
                    ITaskProgress task = _batch[i];
                    Control title = _rows.GetControlFromPosition(0, i);
                    if (title == null) continue;
                    title.Text = task.Title;
                    _rows.GetControlFromPosition(1, i).Text = String.IsNullOrEmpty(task.Text) ? task.Status : task.Status + ": " + task.Text;
                    ((ProgressBar)_rows.GetControlFromPosition(2, i)).Value = (int)(task.Progress * 1000);
                    _rows.GetControlFromPosition(3, i).Enabled = task.Cancellable != null && !task.Cancellable.IsCancelRequested && task.Progress < 1;
                }
            }

            protected override void OnFormClosed(FormClosedEventArgs e)
            {
                _timer.Stop();
                _batch.CollectionChanged -= OnBatchChanged;
                if (_layout != null)
                {
                    Rectangle b = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
                    _layout.SetValue("Left", b.Left);
                    _layout.SetValue("Top", b.Top);
                    _layout.SetValue("Width", b.Width);
                    _layout.SetValue("Height", b.Height);
                }
                base.OnFormClosed(e);
            }
        }
    }
}
