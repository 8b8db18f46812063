using System;
using System.Drawing;
using System.Windows.Forms;

namespace RegCompact.NET
{
	/// <summary>
	/// The main window: lists the machine's hives and rewrites each into a compact copy.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form, RewriteCallback
	{
		private HiveManager Manager = new HiveManager();
		private HiveList List = new HiveList();
		private Button RewriteButton = new Button();
		private Label Progress = new Label();
		private ListBox Outcomes = new ListBox();

		// The Hive Being Rewritten And Its Keys So Far
		private Hive Current;
		private int Keys;

		public MainForm()
		{
			this.Text = "RegCompact.NET";
			this.ClientSize = new Size(640, 480);
			this.List.Dock = DockStyle.Fill;
			this.Outcomes.Dock = this.Progress.Dock = this.RewriteButton.Dock = DockStyle.Bottom;
			this.Outcomes.Height = 80;
			this.RewriteButton.Text = "Rewrite Hives";
			this.RewriteButton.Click += new EventHandler(this.RewriteButton_Click);
			this.Controls.AddRange(new Control[] { this.List, this.Progress, this.Outcomes, this.RewriteButton });
			this.Shown += new EventHandler(this.MainForm_Shown);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			try
			{
				Permissions.SetPrivileges();
			}
			catch (Exception Error)
			{
				MessageBox.Show(this, Error.Message, "RegCompact.NET");
			}
			ScanHives();
		}

		/// <summary>
		/// Scans for the hives and lists each.
		/// </summary>
		public void ScanHives()
		{
			Manager.ScanHives(this);
			for (int i = 0; i < Manager.Hives.Count; i++)
				List.AddHive(Manager.Hives[i].Name, Manager.Hives[i].User, Manager.Hives[i].Path);
		}

		/// <summary>
		/// Rewrites each listed hive in turn, until the window is closed.
		/// </summary>
		private void RewriteButton_Click(object sender, EventArgs e)
		{
			RewriteButton.Enabled = false;
			for (int i = 0; i < Manager.Hives.Count && !IsDisposed; i++)
			{
				Current = Manager.Hives[i];
				Keys = 0;
				String Outcome;
				try
				{
					Outcome = "Copy: " + Current.Rewrite(this);
				}
				catch (Exception Error)
				{
					Outcome = "Error: " + Error.Message;
				}
				Outcomes.Items.Add(Current.Name + " - " + Outcome);
			}
		}

		public bool Callback()
		{
			Progress.Text = "Rewriting " + Current.Name + ": " + (++Keys) + " Keys";
			Application.DoEvents();
			return !IsDisposed;
		}
	}
}
