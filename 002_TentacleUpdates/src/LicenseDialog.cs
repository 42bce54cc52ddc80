/*
 * Shows a fixed-size license entry dialog with fields for name, serial number and code, and a
 * header label built by the constructor. For an evaluation license the label shows a notice and
 * the remaining days; otherwise it shows an expiry date. When OK is pressed, the trimmed field
 * values are copied into public fields before the form closes, so callers read those fields after
 * ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using EllaVanLib;

public sealed class LicenseDialog : Form
{
	private System.ComponentModel.IContainer components;

	private EllaVanLib.CNumericTextBox cTxtNumber;

	private System.Windows.Forms.Button buttonCancel;

	private System.Windows.Forms.Button buttonOk;

	private System.Windows.Forms.Label label1;

	private System.Windows.Forms.Label label2;

	private System.Windows.Forms.Label label3;

	private System.Windows.Forms.TextBox tbName;

	private System.Windows.Forms.TextBox tbCode;

	private System.Windows.Forms.Label label4;

	private System.Windows.Forms.Label label6;

	private System.Windows.Forms.LinkLabel linkLabel;

	private System.Windows.Forms.Label label5;

	/// <summary>
	/// Stays false unless OK was clicked; Cancel, Escape or the close box leave it false.
	/// </summary>
	public bool Accepted;

	public bool IsEvaluation;

	public string UserName;

	public string SerialNumber;

	public string LicenseCode;

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	public LicenseDialog(int daysLeft, bool isEvaluation)
	{
		InitializeComponent();
		if (isEvaluation)
		{
			Text = Resources2.GetResourceString49() + StringDecoder.Decode(-1707847628);
			label5.Text = label5.Text + StringDecoder.Decode(-1707847646) + Resources2.GetResourceString47();
			label5.Text = label5.Text + StringDecoder.Decode(-1707847646) + string.Format(Resources2.GetResourceString34(), daysLeft.ToString());
			TopMost = Form_Utils.TopMostDefine(true);
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
		}
		else
		{
			Text = Resources2.GetResourceString49();
			label5.Text = string.Format(Resources2.GetResourceString13(), Resources2.GetResourceString49());
			// Expiry is today plus daysLeft, e.g. 30 gives the date one month ahead; a negative
			// count yields a past date.
			DateTime dateTime = DateTime.Now;
			dateTime = dateTime.AddDays(daysLeft);
			label5.Text = label5.Text + StringDecoder.Decode(-1707847646) + string.Format(Resources2.GetResourceString41(), dateTime.ToShortDateString());
		}
	}

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDialog));
		buttonCancel = new System.Windows.Forms.Button();
		buttonOk = new System.Windows.Forms.Button();
		label1 = new System.Windows.Forms.Label();
		label2 = new System.Windows.Forms.Label();
		label3 = new System.Windows.Forms.Label();
		tbName = new System.Windows.Forms.TextBox();
		tbCode = new System.Windows.Forms.TextBox();
		label4 = new System.Windows.Forms.Label();
		label6 = new System.Windows.Forms.Label();
		linkLabel = new System.Windows.Forms.LinkLabel();
		label5 = new System.Windows.Forms.Label();
		cTxtNumber = new EllaVanLib.CNumericTextBox();
		SuspendLayout();
		buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		buttonCancel.Location = new System.Drawing.Point(253, 150);
		buttonCancel.Name = StringDecoder.Decode(-1707846732);
		buttonCancel.Size = new System.Drawing.Size(75, 23);
		buttonCancel.TabIndex = 30;
		buttonCancel.Text = StringDecoder.Decode(-1707846746);
		buttonCancel.UseVisualStyleBackColor = true;
		buttonOk.Location = new System.Drawing.Point(172, 150);
		buttonOk.Name = StringDecoder.Decode(-1707846760);
		buttonOk.Size = new System.Drawing.Size(75, 23);
		buttonOk.TabIndex = 29;
		buttonOk.Text = StringDecoder.Decode(-1707846774);
		buttonOk.UseVisualStyleBackColor = true;
		buttonOk.Click += new System.EventHandler(OnBtnOkClick);
		label1.AutoSize = true;
		label1.Location = new System.Drawing.Point(11, 121);
		label1.Name = StringDecoder.Decode(-1707846784);
		label1.Size = new System.Drawing.Size(74, 13);
		label1.TabIndex = 27;
		label1.Text = StringDecoder.Decode(-1707846797);
		label2.AutoSize = true;
		label2.Location = new System.Drawing.Point(11, 95);
		label2.Name = StringDecoder.Decode(-1707846818);
		label2.Size = new System.Drawing.Size(77, 13);
		label2.TabIndex = 25;
		label2.Text = StringDecoder.Decode(-1707846831);
		label3.AutoSize = true;
		label3.Location = new System.Drawing.Point(11, 69);
		label3.Name = StringDecoder.Decode(-1707846853);
		label3.Size = new System.Drawing.Size(83, 13);
		label3.TabIndex = 23;
		label3.Text = StringDecoder.Decode(-1707846866);
		tbName.Location = new System.Drawing.Point(98, 66);
		tbName.Name = StringDecoder.Decode(-1707846887);
		tbName.Size = new System.Drawing.Size(230, 20);
		tbName.TabIndex = 24;
		tbCode.Location = new System.Drawing.Point(98, 118);
		tbCode.Name = StringDecoder.Decode(-1707846900);
		tbCode.Size = new System.Drawing.Size(230, 20);
		tbCode.TabIndex = 28;
		label4.AutoSize = true;
		label4.Location = new System.Drawing.Point(8, 178);
		label4.Name = StringDecoder.Decode(-1707847425);
		label4.Size = new System.Drawing.Size(160, 13);
		label4.TabIndex = 31;
		label4.Text = StringDecoder.Decode(-1707847438);
		label6.Location = new System.Drawing.Point(11, 47);
		label6.Name = StringDecoder.Decode(-1707847479);
		label6.Size = new System.Drawing.Size(321, 15);
		label6.TabIndex = 21;
		label6.Text = StringDecoder.Decode(-1707847492);
		linkLabel.AutoSize = true;
		linkLabel.Location = new System.Drawing.Point(176, 178);
		linkLabel.Name = StringDecoder.Decode(-1707847524);
		linkLabel.Size = new System.Drawing.Size(121, 13);
		linkLabel.TabIndex = 32;
		linkLabel.TabStop = true;
		linkLabel.Text = StringDecoder.Decode(-1707846917);
		linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(onLinkLabelClick);
		label5.Location = new System.Drawing.Point(11, 9);
		label5.Margin = new System.Windows.Forms.Padding(0);
		label5.Name = StringDecoder.Decode(-1707846973);
		label5.Size = new System.Drawing.Size(322, 27);
		label5.TabIndex = 16;
		label5.Text = StringDecoder.Decode(-1707847541);
		label5.Click += new System.EventHandler(onLabelClick);
		cTxtNumber.Location = new System.Drawing.Point(98, 92);
		cTxtNumber.Name = StringDecoder.Decode(-1707847577);
		cTxtNumber.Size = new System.Drawing.Size(230, 20);
		cTxtNumber.TabIndex = 26;
		base.AcceptButton = buttonOk;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.CancelButton = buttonCancel;
		base.ClientSize = new System.Drawing.Size(345, 198);
		base.Controls.Add(cTxtNumber);
		base.Controls.Add(label5);
		base.Controls.Add(buttonCancel);
		base.Controls.Add(buttonOk);
		base.Controls.Add(label1);
		base.Controls.Add(label2);
		base.Controls.Add(label3);
		base.Controls.Add(tbName);
		base.Controls.Add(tbCode);
		base.Controls.Add(label4);
		base.Controls.Add(label6);
		base.Controls.Add(linkLabel);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		base.Icon = (System.Drawing.Icon)resources.GetObject(StringDecoder.Decode(-1707847591));
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = StringDecoder.Decode(-1707847608);
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		Text = StringDecoder.Decode(-1707847608);
		base.TopMost = true;
		base.Load += new System.EventHandler(frmLicense_Load);
		ResumeLayout(false);
		PerformLayout();
	}

	private void OnBtnOkClick(object sender, EventArgs eventArgs)
	{
		UserName = tbName.Text.Trim();
		SerialNumber = ((Control)cTxtNumber).Text.Trim();
		LicenseCode = tbCode.Text.Trim();
		// Set after the three fields so that Accepted being true means they have been filled;
		// buttonOk has no DialogResult, so Close is called explicitly.
		Accepted = true;
		Close();
	}

	private void onLinkLabelClick(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			// Launches the same decoded string used as the link text; any failure to start it is
			// swallowed.
			Process.Start(StringDecoder.Decode(-1707846917));
		}
		catch (Exception)
		{
		}
	}

	private void frmLicense_Load(object sender, EventArgs e)
	{
	}

	private void onLabelClick(object sender, EventArgs e)
	{
	}
}
