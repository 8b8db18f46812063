/*
 * Shows one hive as three stacked labels on a rounded panel, with the name in bold; Name, User and
 * Path read and write those label texts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RegCompact.NET
{
	/// <summary>
	/// One row of the HiveList: a hive's name, user and path on a rounded panel.
	/// </summary>
	public class HiveDisplay : System.Windows.Forms.UserControl
	{
		private RoundPanel Panel = new RoundPanel();
		private Label NameLabel = new Label();
		private Label UserLabel = new Label();
		private Label PathLabel = new Label();

		public HiveDisplay()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.NameLabel.Font = new Font(this.Font, FontStyle.Bold);
			this.NameLabel.Location = new Point(12, 5);
			this.UserLabel.Location = new Point(12, 22);
			this.PathLabel.Location = new Point(12, 39);
			this.NameLabel.AutoSize = this.UserLabel.AutoSize = this.PathLabel.AutoSize = true;
			this.Panel.Controls.AddRange(new Control[] { this.NameLabel, this.UserLabel, this.PathLabel });
			this.Panel.Dock = DockStyle.Fill;
			// The HiveList's colour, so the rounded corners blend into the list
			this.Panel.BackColorOutside = SystemColors.AppWorkspace;
			this.Controls.Add(this.Panel);
			this.Padding = new Padding(2);
			this.Size = new Size(400, 60);
		}
		#endregion

		/// <summary>
		/// Hides Control.Name only when reached through a HiveDisplay reference; through a Control
		/// reference, the control's own Name is used instead.
		/// </summary>
		public new String Name
		{
			get { return NameLabel.Text; }
			set { NameLabel.Text = value; }
		}

		public String User
		{
			get { return UserLabel.Text; }
			set { UserLabel.Text = value; }
		}

		public String Path
		{
			get { return PathLabel.Text; }
			set { PathLabel.Text = value; }
		}
	}
}
