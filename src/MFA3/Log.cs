/*
 * A hidden-by-default form that shows request and answer frames as text lines. Writes from any
 * thread are marshalled to the UI thread through Invoke. When the user closes the window it is
 * hidden instead of closed, so its contents survive until the owner closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MFA3
{
	public class Log : System.Windows.Forms.Form
	{
		delegate void WriteDelegate(string message);
		
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.RichTextBox richTextBox1;

		public Log()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox1.Location = new System.Drawing.Point(0, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.ShortcutsEnabled = false;
			this.richTextBox1.Size = new System.Drawing.Size(591, 364);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// Log
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(591, 364);
			this.ControlBox = false;
			this.Controls.Add(this.richTextBox1);
			this.Name = "Log";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Log";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(Log_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Appends each byte as two hex digits and a space to the prefix. For example, {0x0A, 0xFF}
		/// with "    " gives "    0A FF ".
		/// </summary>
		private void Write(byte[] arr, String message)
		{
			for (int i = 0; i < arr.Length; i++)
			{
				message += arr[i].ToString("X2") + " ";
			}
			Write(message);
		}

		public void Write(String message)
		{
			// Invoke blocks the calling thread until the UI thread has appended the text.
			if (this.InvokeRequired)
			{
				WriteDelegate delegat = new WriteDelegate(this.Write);
				this.Invoke(delegat, new object[] { message });
			}
			else
			{
				WriteInternal(message);
			}
		}

		public void WriteInternal(String message)
		{
			if (richTextBox1.InvokeRequired)
			{
				WriteDelegate delegat = new WriteDelegate(this.WriteInternal);
				richTextBox1.Invoke(delegat, new object[] { message });
			}
			else
			{
				richTextBox1.AppendText(message + "\n");
			}
		}

		public void Request(CFrame frame)
		{
			Write(frame.Name);
			Write(frame.Send, "    ");
		}

		/// <summary>
		/// The deeper indent than Request separates answers from the request name and bytes they
		/// follow.
		/// </summary>
		public void Answer(CFrame frame)
		{
			Write(frame.Receive, "        ");
		}

		private void Log_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancelling the user's close keeps the form and its text alive for the next show.
			if (e.CloseReason != CloseReason.UserClosing) return;
			e.Cancel = true;
			Hide();
		}

	}
}
