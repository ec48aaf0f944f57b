/*
 * Lets the user pick three integers with track bars and choose one of two modes, then exposes the
 * choices through public fields. SetParam seeds the fields, bars and labels together. Each Scroll
 * handler copies its bar's value into the matching field and label, and the radio pair sets Mode.
 * On Load, Read and Cancel get the OK and Cancel dialog results.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Radar3D_Light
{
	public class SetDataInfo : Form
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.GroupBox gbox;
		private System.Windows.Forms.RadioButton ErOption2;
		private System.Windows.Forms.RadioButton ErOption1;
		private System.Windows.Forms.Label tbD;
		private System.Windows.Forms.TrackBar barD;
		private System.Windows.Forms.Label lbD;
		private System.Windows.Forms.TrackBar barH;
		private System.Windows.Forms.Label tbH;
		private System.Windows.Forms.Label lbH;
		private System.Windows.Forms.Label tbV;
		private System.Windows.Forms.TrackBar barV;
		private System.Windows.Forms.Label lbV;
		private System.ComponentModel.Container components;
		public int VCount;
		public int HCount;
		public int Pitch;
		/// <summary>
		/// Mode starts at 0, which matches ErOption1 being checked at design time; the
		/// CheckedChanged handler is attached after that assignment, so it does not run then.
		/// </summary>
		public int Mode;
		
		public SetDataInfo()
		{
			VCount=0;
			try{
				InitializeComponent();
			} catch {
				Dispose();
				throw;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try{
					if(components!=null)
						components.Dispose();
				} finally {
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetDataInfo));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnRead = new System.Windows.Forms.Button();
			this.gbox = new System.Windows.Forms.GroupBox();
			this.ErOption2 = new System.Windows.Forms.RadioButton();
			this.ErOption1 = new System.Windows.Forms.RadioButton();
			this.tbD = new System.Windows.Forms.Label();
			this.barD = new System.Windows.Forms.TrackBar();
			this.lbD = new System.Windows.Forms.Label();
			this.barH = new System.Windows.Forms.TrackBar();
			this.tbH = new System.Windows.Forms.Label();
			this.lbH = new System.Windows.Forms.Label();
			this.tbV = new System.Windows.Forms.Label();
			this.barV = new System.Windows.Forms.TrackBar();
			this.lbV = new System.Windows.Forms.Label();
			this.gbox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barH)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barV)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnRead
			// 
			resources.ApplyResources(this.btnRead, "btnRead");
			this.btnRead.Name = "btnRead";
			this.btnRead.UseVisualStyleBackColor = true;
			// 
			// gbox
			// 
			this.gbox.Controls.Add(this.ErOption2);
			this.gbox.Controls.Add(this.ErOption1);
			resources.ApplyResources(this.gbox, "gbox");
			this.gbox.Name = "gbox";
			this.gbox.TabStop = false;
			// 
			// ErOption2
			// 
			resources.ApplyResources(this.ErOption2, "ErOption2");
			this.ErOption2.Name = "ErOption2";
			this.ErOption2.TabStop = true;
			this.ErOption2.UseVisualStyleBackColor = true;
			// 
			// ErOption1
			// 
			resources.ApplyResources(this.ErOption1, "ErOption1");
			this.ErOption1.Checked = true;
			this.ErOption1.Name = "ErOption1";
			this.ErOption1.TabStop = true;
			this.ErOption1.UseVisualStyleBackColor = true;
			this.ErOption1.CheckedChanged += new System.EventHandler(this.ErOption1_CheckedChanged);
			// 
			// tbD
			// 
			this.tbD.BackColor = System.Drawing.Color.White;
			this.tbD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbD, "tbD");
			this.tbD.Name = "tbD";
			// 
			// barD
			// 
			resources.ApplyResources(this.barD, "barD");
			this.barD.LargeChange = 1;
			this.barD.Maximum = 30;
			this.barD.Minimum = 1;
			this.barD.Name = "barD";
			this.barD.Value = 5;
			this.barD.Scroll += new System.EventHandler(this.barD_Scroll);
			// 
			// lbD
			// 
			resources.ApplyResources(this.lbD, "lbD");
			this.lbD.Name = "lbD";
			// 
			// barH
			// 
			resources.ApplyResources(this.barH, "barH");
			this.barH.LargeChange = 1;
			this.barH.Maximum = 61;
			this.barH.Name = "barH";
			this.barH.Value = 11;
			this.barH.Scroll += new System.EventHandler(this.barH_Scroll);
			// 
			// tbH
			// 
			this.tbH.BackColor = System.Drawing.Color.White;
			this.tbH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbH, "tbH");
			this.tbH.Name = "tbH";
			// 
			// lbH
			// 
			resources.ApplyResources(this.lbH, "lbH");
			this.lbH.Name = "lbH";
			// 
			// tbV
			// 
			this.tbV.BackColor = System.Drawing.Color.White;
			this.tbV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.tbV, "tbV");
			this.tbV.Name = "tbV";
			// 
			// barV
			// 
			resources.ApplyResources(this.barV, "barV");
			this.barV.LargeChange = 1;
			this.barV.Maximum = 61;
			this.barV.Name = "barV";
			this.barV.Value = 11;
			this.barV.Scroll += new System.EventHandler(this.barV_Scroll);
			// 
			// lbV
			// 
			resources.ApplyResources(this.lbV, "lbV");
			this.lbV.Name = "lbV";
			// 
			// SetDataInfo
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnRead);
			this.Controls.Add(this.gbox);
			this.Controls.Add(this.tbD);
			this.Controls.Add(this.barD);
			this.Controls.Add(this.lbD);
			this.Controls.Add(this.barH);
			this.Controls.Add(this.tbH);
			this.Controls.Add(this.lbH);
			this.Controls.Add(this.tbV);
			this.Controls.Add(this.barV);
			this.Controls.Add(this.lbV);
			this.Name = "SetDataInfo";
			this.Load += new System.EventHandler(this.SetDataInfo_Load);
			this.gbox.ResumeLayout(false);
			this.gbox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.barD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barH)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barV)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		/// <summary>
		/// Assigning TrackBar.Value outside Minimum..Maximum throws ArgumentOutOfRangeException, so
		/// V and H must lie in 0..61 and D in 1..30. The fields are set before the bars, so after a
		/// throw they hold the new values while the labels do not.
		/// </summary>
		public void SetParam(int V,int H,int D)
		{
			VCount=V;
			HCount=H;
			Pitch=D;
			barV.Value=V;
			barH.Value=HCount;
			barD.Value=Pitch;
			
			int C_V=VCount;
			tbV.Text=C_V.ToString();
			
			int C_H=HCount;
			tbH.Text=C_H.ToString();
			
			int  C_D=Pitch;
			tbD.Text=C_D.ToString();
		}
		
		void barV_Scroll(object sender, System.EventArgs e)
		{
			int Value=barV.Value;
			VCount=Value;
			int C=Value;
			tbV.Text=C.ToString();
		}
		
		void barH_Scroll(object sender, System.EventArgs e)
		{
			int Value=barH.Value;
			HCount=Value;
			int C=Value;
			tbH.Text=C.ToString();
		}
		
		void barD_Scroll(object sender, System.EventArgs e)
		{
			int Value=barD.Value;
			Pitch=Value;
			int C=Value;
			tbD.Text=C.ToString();
		}
		
		/// <summary>
		/// This runs when ErOption1 is checked and when it is unchecked, so selecting ErOption2
		/// also reaches this handler and sets Mode to 1.
		/// </summary>
		void ErOption1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ErOption1.Checked)
				Mode=0;
			else
				Mode=1;
		}
		
		void SetDataInfo_Load(object sender, System.EventArgs e)
		{
			btnRead.DialogResult=DialogResult.OK;
			btnCancel.DialogResult=DialogResult.Cancel;
		}
	}
}
