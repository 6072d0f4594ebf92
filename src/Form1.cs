/*
 * Dialog that collects a head file (.tri) and a hair file (.obj) and hands both paths to
 * Module1.Conformulate. Each Select button opens its own file dialog, and that dialog's FileOk
 * handler copies the chosen file name into the matching read-only text box. The Conformulate
 * button requires both boxes to be non-empty, calls Module1.Conformulate with the head path first,
 * and closes the form when the call returns 0. Of the quality options, only Nearest Point is
 * enabled, and it is checked by default.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Conformulator
{
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read-only, so its text changes only through openFileHead_FileOk; GoButton_Click treats
		/// empty text as no file chosen yet.
		/// </summary>
		public System.Windows.Forms.TextBox HeadPath;
		private System.Windows.Forms.TextBox HairPath;
		private System.Windows.Forms.OpenFileDialog openFileHead;
		private System.Windows.Forms.Button OpenHead;
		private System.Windows.Forms.Button OpenHair;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Button GoButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton QualityPoint;
		private System.Windows.Forms.RadioButton QualityLine;
		private System.Windows.Forms.RadioButton QualityFace;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.OpenFileDialog openFileHair;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeadPath = new System.Windows.Forms.TextBox();
			this.HairPath = new System.Windows.Forms.TextBox();
			this.openFileHead = new System.Windows.Forms.OpenFileDialog();
			this.OpenHead = new System.Windows.Forms.Button();
			this.OpenHair = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.GoButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.QualityPoint = new System.Windows.Forms.RadioButton();
			this.QualityLine = new System.Windows.Forms.RadioButton();
			this.QualityFace = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.openFileHair = new System.Windows.Forms.OpenFileDialog();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// HeadPath
			// 
			this.HeadPath.Location = new System.Drawing.Point(7, 32);
			this.HeadPath.MaxLength = 256;
			this.HeadPath.Name = "HeadPath";
			this.HeadPath.ReadOnly = true;
			this.HeadPath.Size = new System.Drawing.Size(392, 20);
			this.HeadPath.TabIndex = 0;
			this.HeadPath.TextChanged += new System.EventHandler(this.HeadPath_TextChanged);
			// 
			// HairPath
			// 
			this.HairPath.Location = new System.Drawing.Point(6, 31);
			this.HairPath.MaxLength = 256;
			this.HairPath.Name = "HairPath";
			this.HairPath.ReadOnly = true;
			this.HairPath.Size = new System.Drawing.Size(392, 20);
			this.HairPath.TabIndex = 1;
			// 
			// openFileHead
			// 
			this.openFileHead.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileHead_FileOk);
			// 
			// OpenHead
			// 
			this.OpenHead.Location = new System.Drawing.Point(437, 28);
			this.OpenHead.Name = "OpenHead";
			this.OpenHead.Size = new System.Drawing.Size(80, 27);
			this.OpenHead.TabIndex = 2;
			this.OpenHead.Text = "Select";
			this.OpenHead.UseVisualStyleBackColor = true;
			this.OpenHead.Click += new System.EventHandler(this.OpenHead_Click);
			// 
			// OpenHair
			// 
			this.OpenHair.Location = new System.Drawing.Point(436, 27);
			this.OpenHair.Name = "OpenHair";
			this.OpenHair.Size = new System.Drawing.Size(81, 27);
			this.OpenHair.TabIndex = 3;
			this.OpenHair.Text = "Select";
			this.OpenHair.UseVisualStyleBackColor = true;
			this.OpenHair.Click += new System.EventHandler(this.OpenHair_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(285, 249);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(100, 31);
			this.CancelButton.TabIndex = 5;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// GoButton
			// 
			this.GoButton.Location = new System.Drawing.Point(410, 249);
			this.GoButton.Name = "GoButton";
			this.GoButton.Size = new System.Drawing.Size(138, 31);
			this.GoButton.TabIndex = 6;
			this.GoButton.Text = "Conformulate";
			this.GoButton.UseVisualStyleBackColor = true;
			this.GoButton.Click += new System.EventHandler(this.GoButton_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.OpenHead);
			this.groupBox1.Controls.Add(this.HeadPath);
			this.groupBox1.Location = new System.Drawing.Point(11, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(537, 74);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Head file";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.HairPath);
			this.groupBox2.Controls.Add(this.OpenHair);
			this.groupBox2.Location = new System.Drawing.Point(12, 105);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(536, 74);
			this.groupBox2.TabIndex = 8;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Hair File";
			this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
			// 
			// QualityPoint
			// 
			this.QualityPoint.AutoSize = true;
			this.QualityPoint.Checked = true;
			this.QualityPoint.Location = new System.Drawing.Point(90, 25);
			this.QualityPoint.Name = "QualityPoint";
			this.QualityPoint.Size = new System.Drawing.Size(89, 17);
			this.QualityPoint.TabIndex = 9;
			this.QualityPoint.TabStop = true;
			this.QualityPoint.Text = "Nearest Point";
			this.QualityPoint.UseVisualStyleBackColor = true;
			this.QualityPoint.CheckedChanged += new System.EventHandler(this.QualityPoint_CheckedChanged);
			// 
			// QualityLine
			// 
			this.QualityLine.AutoSize = true;
			this.QualityLine.Enabled = false;
			this.QualityLine.Location = new System.Drawing.Point(90, 48);
			this.QualityLine.Name = "QualityLine";
			this.QualityLine.Size = new System.Drawing.Size(85, 17);
			this.QualityLine.TabIndex = 10;
			this.QualityLine.Text = "Nearest Line";
			this.QualityLine.UseVisualStyleBackColor = true;
			this.QualityLine.CheckedChanged += new System.EventHandler(this.QualityLine_CheckedChanged);
			// 
			// QualityFace
			// 
			this.QualityFace.AutoSize = true;
			this.QualityFace.Enabled = false;
			this.QualityFace.Location = new System.Drawing.Point(90, 71);
			this.QualityFace.Name = "QualityFace";
			this.QualityFace.Size = new System.Drawing.Size(89, 17);
			this.QualityFace.TabIndex = 11;
			this.QualityFace.Text = "Nearest Face";
			this.QualityFace.UseVisualStyleBackColor = true;
			this.QualityFace.CheckedChanged += new System.EventHandler(this.QualityFace_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.QualityFace);
			this.groupBox3.Controls.Add(this.QualityLine);
			this.groupBox3.Controls.Add(this.QualityPoint);
			this.groupBox3.Location = new System.Drawing.Point(12, 185);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(215, 105);
			this.groupBox3.TabIndex = 12;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Quality";
			this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
			// 
			// openFileHair
			// 
			this.openFileHair.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileHair_FileOk);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(582, 305);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.GoButton);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.groupBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "The Conformulator v0.1";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void Form1_Load(object sender, System.EventArgs e)
		{
	
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void groupBox2_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void OpenHead_Click(object sender, System.EventArgs e)
		{
			openFileHead.Title = "Head file to conform to";
			// RestoreDirectory puts the process's current directory back after the dialog closes,
			// so browsing here does not shift later relative paths.
			openFileHead.InitialDirectory = @"c:\";
			openFileHead.Filter = "Tri files (*.tri)|*.tri";
			openFileHead.FilterIndex = 1;
			openFileHead.RestoreDirectory = true;
			// The return value is ignored: the path box is updated only by openFileHead_FileOk, so
			// cancelling keeps whatever path was chosen before.
			openFileHead.ShowDialog();
		}

		private void QualityPoint_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void QualityFace_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void QualityLine_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void groupBox3_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void OpenHair_Click(object sender, System.EventArgs e)
		{
			openFileHair.Title = "Hair file to conformulate";
			openFileHair.InitialDirectory = @"c:\";
			openFileHair.Filter = "Obj files (*.obj)|*.obj";
			openFileHair.FilterIndex = 1;
			openFileHair.RestoreDirectory = true;
			// As with the head dialog, cancelling leaves HairPath unchanged.
			openFileHair.ShowDialog();
		}

		private void openFileHead_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// FileName is the full path of the confirmed file and replaces any earlier choice.
			HeadPath.Text = openFileHead.FileName;
		}

		private void openFileHair_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			HairPath.Text = openFileHair.FileName;
		}

		private void HeadPath_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private void GoButton_Click(object sender, System.EventArgs e)
		{
			// Both boxes can only be filled from a file dialog, so this checks that each file was
			// picked at least once.
			if ( HeadPath.Text.Length > 0 && HairPath.Text.Length > 0 )
			{
				int result = Module1.Conformulate(HeadPath.Text, HairPath.Text);

				// Any result other than 0 leaves the form open with both paths kept, so the user
				// can try again.
				if ( result == 0 )
				{
					Close();
				}
			}
			else
			{
				DialogResult button = MessageBox.Show(this, "Please enter the paths for the files.", "Path Error",MessageBoxButtons.OKCancel,MessageBoxIcon.Hand);

				// OK returns to the form to pick files; Cancel closes the form, just as the Cancel
				// button does.
				if ( button == DialogResult.Cancel)
				{
					Close();
				}
			}
		}

	}
}
