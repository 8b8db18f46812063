using System.Collections;
using System.Windows.Forms;

namespace RegCompact.NET
{
	public class HiveList : System.Windows.Forms.UserControl
	{
		public ArrayList Hives = new ArrayList();
		private System.ComponentModel.Container components;
		public HiveList()
		{
			InitializeComponent();

			CreateControlsInstance();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Name = "HiveList";
		}
		#endregion
		/// <summary>
		/// Entries stack downward in insertion order; each row's top is its index times the row
		/// height, so row 3 of 40-pixel rows sits at y = 80.
		/// </summary>
		public void AddHive(string name, string user, string path)
		{
			HiveDisplay newHive = new HiveDisplay();
			Hives.Add(newHive);
			this.Controls.Add(newHive);
			newHive.Location = new System.Drawing.Point(0, (Hives.Count - 1) * newHive.Height);
			// Width is copied once, so a later resize of the list does not resize existing rows.
			newHive.Width = this.Width;
			newHive.Name = name;
			newHive.User = user;
			newHive.Path = path;
			newHive.Show();
		}
	}
}
