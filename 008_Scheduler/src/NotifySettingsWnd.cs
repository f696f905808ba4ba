/*
 * Runs a modal dialog that edits the e-mail notification settings of a TaskSettings: a success
 * address, a failure address, and a subject and body template. The constructor copies the task's
 * values into the controls and builds one context menu whose items append placeholder tokens to
 * whichever text box was last stored in the menu's Tag. OK writes the controls back into the same
 * TaskSettings instance. The test button replaces the placeholders with sample values and sends a
 * message on a worker task while a waiting box is shown.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using Solrovan;
using Solrovan.Email;
using NetHelpers;
using D3API.Helpers;

namespace Scheduler
{
	internal class NotifySettingsWnd : System.Windows.Forms.Form
	{
		/// <summary>
		/// okBtn_Click writes straight into this instance, so the caller's object changes only when
		/// OK is pressed.
		/// </summary>
		private readonly TaskSettings _scheduledTask;

		#region Container code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.TextBox sbjTxt;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RichTextBox bodyRTxt;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// Shared by the subject and body insert buttons; each button sets Tag to its target
		/// control just before Show, and OnClick reads it back.
		/// </summary>
		private readonly System.Windows.Forms.ContextMenu _contextMenu = new ContextMenu();
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox mailSuccessTxt;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox mailFailTxt;
		private System.Windows.Forms.Button sendTestBtn;
		#endregion

		internal NotifySettingsWnd(TaskSettings to_edit)
		{
			_scheduledTask = to_edit;

			InitializeComponent();

			mailSuccessTxt.Text = _scheduledTask.MailAddressOnSuccess;
			mailFailTxt.Text = _scheduledTask.MailAddressOnFail;

			// Subject and body are loaded only when at least one address exists; otherwise the
			// text applied by InitializeComponent stays.
			if(!string.IsNullOrEmpty(_scheduledTask.MailAddressOnSuccess) ||
			   !string.IsNullOrEmpty(_scheduledTask.MailAddressOnFail))
			{
				if(!string.IsNullOrEmpty(_scheduledTask.MailSubject))
					sbjTxt.Text = (_scheduledTask.MailSubject);
				if(!string.IsNullOrEmpty(_scheduledTask.MailBody))
					bodyRTxt.Text = (_scheduledTask.MailBody);
			}

            // Each item's Tag is the literal token that OnClick appends and that the replace
            // function in sendTestBtn_Click recognizes.
            var menu_item = new MenuItem(Scheduler.Properties.Scheduler.menu_ACTION, OnClick) { Tag = "%ACTION%" };
            _contextMenu.MenuItems.Add(menu_item);

            menu_item = new MenuItem(Scheduler.Properties.Scheduler.menu_ACTION_NAME, OnClick) { Tag = "%ACTION_NAME%" };
            _contextMenu.MenuItems.Add(menu_item);

            menu_item = new MenuItem(Scheduler.Properties.Scheduler.menu_DATETIME, OnClick) { Tag = "%DATETIME%" };
            _contextMenu.MenuItems.Add(menu_item);

            menu_item = new MenuItem(Scheduler.Properties.Scheduler.menu_RESULT, OnClick) { Tag = "%RESULT%" };
            _contextMenu.MenuItems.Add(menu_item);
		}

		private void OnClick(Object sender, EventArgs event_args)
		{
			var menu_item = sender as MenuItem;
			if(menu_item == null)
				return;

			var tb = _contextMenu.Tag as Control;
			if(tb == null)
				return;

			// Appends at the end of the text, not at the caret, e.g. "Done: " becomes "Done:
			// %RESULT%".
			tb.Text += (string) menu_item.Tag;
		}

		private void okBtn_Click(object sender, System.EventArgs e)
		{
			_scheduledTask.MailAddressOnSuccess = mailSuccessTxt.Text;
			_scheduledTask.MailAddressOnFail = mailFailTxt.Text;
			// Same rule as the constructor: with both addresses empty, the stored subject and body
			// are left untouched.
			if(!string.IsNullOrEmpty(_scheduledTask.MailAddressOnSuccess)  ||
			   !string.IsNullOrEmpty(_scheduledTask.MailAddressOnFail))
			{
				_scheduledTask.MailSubject = sbjTxt.Text;
				_scheduledTask.MailBody = bodyRTxt.Text;
			}

			DialogResult = DialogResult.OK;
		}

		private async void sendTestBtn_Click(object sender, EventArgs e)
		{
			IEmailSender mail_sender = SolrovanEnvironment.EmailSenderImpl;
			if(mail_sender == null)
			{
				MessageBox.Show(this, Scheduler.Properties.Scheduler.ErrorBody_EmailSender, 
								Scheduler.Properties.Scheduler.ErrorTitle_EmailSender, 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			string mail = null;
			string result = null;
			string action = null;
			string name = null;
			// The success address wins when both are valid; the failure address is used only when
			// the success box is empty or invalid, and the choice decides which sample values fill
			// the placeholders.
			if(!string.IsNullOrEmpty(mailSuccessTxt.Text) &&
			   IsValidMail(mailSuccessTxt.Text))
			{
				mail = mailSuccessTxt.Text;
				action = "Task";  name = "Success test task";  result = "OK: SUCCESS";
			}
			else if(!string.IsNullOrEmpty(mailFailTxt.Text) &&
			        IsValidMail(mailFailTxt.Text))
			{
				mail = mailFailTxt.Text;
				action = "Step";  result = "FAIL: FAILED";   name = "Failed test step";
			}
			else
			{
				MessageBox.Show(this, Scheduler.Properties.Scheduler.WarnBody_EmailEmpty,
								Scheduler.Properties.Scheduler.WarnTitle_EmailEmpty, 
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// s arrives without percent signs and is wrapped back into a token; unknown names
			// return the token itself, so e.g. "%FOO%" stays in the text.
			Func<string, string, string> replace_func = (s, fmt) => 
			{
				string key = "%" + s + "%";
				switch(key)
				{
					case "%ACTION%" :
						return action;
					case "%ACTION_NAME%" :
						return name;
					case "%DATETIME%" :
						// "G" is the current culture's general date and long time pattern.
						return DateTime.Now.ToString("G");
					case "%RESULT%" :
						return result;
					default :
						return key;
				}
			};
			string sbj = StringHelper.Replace(sbjTxt.Text, replace_func);
			string body = StringHelper.Replace(bodyRTxt.Text, replace_func);

			using(var cts = new CancellationTokenSource())
			{
				var waiter = new WaitingBox(Scheduler.Properties.Scheduler.msg_SendingTestMail, cts);
				Exception send_res = null;
				// The send runs off the UI thread so the modal WaitingBox can run; exceptions are
				// stored in send_res instead of faulting the task.
				var task = Task.Factory.StartNew(() =>
					{
						try
						{
							mail_sender.SendBlocking(mail, sbj, body, cts.Token);
						}
						catch(Exception ex)
						{
						    // Unwraps an AggregateException so the dialog shows the inner cause's
						    // message.
						    if (ex is AggregateException)
						    {
						        send_res = ex.InnerException;
						    }
						    else
						    {
						        send_res = ex;
						    }
						}
						finally
						{
							// Runs on success and on failure, so the waiting box always gets
							// closed.
							waiter.CloseWait();
						}
					}, cts.Token);

				// Blocks until the box closes, which the worker's finally does after the send.
				waiter.ShowDialog();

				await task;

				// A stored error takes priority; the success message is skipped when the task
				// ended canceled.
				if(send_res != null)
				{
					MessageBox.Show(Scheduler.Properties.Scheduler.msg_ErrorSendingMail + Environment.NewLine +
						send_res.Message, Scheduler.Properties.Scheduler.msg_SendingTestMail,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else if(!task.IsCanceled)
				{
					MessageBox.Show(Scheduler.Properties.Scheduler.msg_EMailSendOk, Scheduler.Properties.Scheduler.msg_SendingTestMail,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Handles Validating for both address boxes: empty text passes, and invalid text cancels
		/// the event so focus stays, with the text selected for correction.
		/// </summary>
		private void MailTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var tb = sender as TextBox;
			if(tb == null)
				return;
			if(string.IsNullOrEmpty(tb.Text))
				return;
			if(IsValidMail(tb.Text))
				return;

			MessageBox.Show(this, string.Format(Scheduler.Properties.Scheduler.ErrorBody_MailInvalid, tb.Text), 
							Scheduler.Properties.Scheduler.ErrorTitle_MailInvalid, 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
			e.Cancel = true;
			tb.SelectAll();
		}

		/// <summary>
		/// An address counts as valid when SetRecepientsInMsg adds at least one entry to msg.To
		/// without throwing; any exception gives false.
		/// </summary>
		private bool IsValidMail(string mail)
		{
			try
			{
				var msg = new MailMessage();
				mail.SetRecepientsInMsg(msg);
				if(msg.To.Count == 0)
					return false;
				return true;
			}
			catch
			{
				return false;
			}
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Tag must be set before Show so OnClick inserts into the subject; button2_Click does
			// the same for the body.
			_contextMenu.Tag = sbjTxt;
			_contextMenu.Show(button1, button1.PointToClient(Cursor.Position));
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			_contextMenu.Tag = bodyRTxt;
			_contextMenu.Show(button2, button2.PointToClient(Cursor.Position));
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifySettingsWnd));
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.sbjTxt = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.bodyRTxt = new System.Windows.Forms.RichTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.mailSuccessTxt = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.mailFailTxt = new System.Windows.Forms.TextBox();
			this.sendTestBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// okBtn
			// 
			resources.ApplyResources(this.okBtn, "okBtn");
			this.okBtn.Name = "okBtn";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// cancelBtn
			// 
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			// 
			// sbjTxt
			// 
			resources.ApplyResources(this.sbjTxt, "sbjTxt");
			this.sbjTxt.Name = "sbjTxt";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// bodyRTxt
			// 
			resources.ApplyResources(this.bodyRTxt, "bodyRTxt");
			this.bodyRTxt.Name = "bodyRTxt";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// mailSuccessTxt
			// 
			resources.ApplyResources(this.mailSuccessTxt, "mailSuccessTxt");
			this.mailSuccessTxt.Name = "mailSuccessTxt";
			this.mailSuccessTxt.Validating += new System.ComponentModel.CancelEventHandler(this.MailTextBox_Validating);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// mailFailTxt
			// 
			resources.ApplyResources(this.mailFailTxt, "mailFailTxt");
			this.mailFailTxt.Name = "mailFailTxt";
			this.mailFailTxt.Validating += new System.ComponentModel.CancelEventHandler(this.MailTextBox_Validating);
			// 
			// sendTestBtn
			// 
			resources.ApplyResources(this.sendTestBtn, "sendTestBtn");
			this.sendTestBtn.Name = "sendTestBtn";
			this.sendTestBtn.UseVisualStyleBackColor = true;
			this.sendTestBtn.Click += new System.EventHandler(this.sendTestBtn_Click);
			// 
			// NotifySettingsWnd
			// 
			resources.ApplyResources(this, "$this");
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelBtn;
			this.ControlBox = false;
			this.Controls.Add(this.sendTestBtn);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.mailFailTxt);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.mailSuccessTxt);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.bodyRTxt);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sbjTxt);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.okBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NotifySettingsWnd";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
