/*
 * Shows a window with eight 16-bit resolution values read from engine.dll in the working
 * directory, and lets the user edit them and write them back. Construction hands the form to
 * VTMBResPatchLogic, which reads the values and fills both the read-only old labels and the
 * editable new text boxes. The preset buttons only rewrite the text boxes. Nothing touches the
 * file until Patch it parses all eight boxes, stores them on the logic object and calls patchIt,
 * whose result is shown in statusLabel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VTMBResPatcher
{
	public class VTMBResPatchForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label label1;
		internal System.Windows.Forms.Label label2;
		internal System.Windows.Forms.Button buttonPatchIt;
		internal System.Windows.Forms.Label label3;
		internal System.Windows.Forms.Label label4;
		
		internal System.Windows.Forms.Label label13;
		/// <summary>
		/// The x1old to y4old labels show the values read at start, and the x1new to y4new boxes
		/// hold the values to write. Pair n is xn and yn.
		/// </summary>
		internal System.Windows.Forms.Label x1old;
		
		internal System.Windows.Forms.Label x2old;
		
		internal System.Windows.Forms.Label x3old;
		
		internal System.Windows.Forms.Label x4old;
		
		internal System.Windows.Forms.Label y4old;
		
		internal System.Windows.Forms.Label y3old;
		
		internal System.Windows.Forms.Label y2old;
		
		internal System.Windows.Forms.Label y1old;
		internal System.Windows.Forms.TextBox x1new;
		internal System.Windows.Forms.TextBox y1new;
		internal System.Windows.Forms.TextBox y2new;
		internal System.Windows.Forms.TextBox x2new;
		internal System.Windows.Forms.TextBox y3new;
		internal System.Windows.Forms.TextBox x3new;
		internal System.Windows.Forms.TextBox y4new;
		internal System.Windows.Forms.TextBox x4new;
		internal System.Windows.Forms.Button QuitButton;
		private System.Windows.Forms.Button setDefaultValues;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Button setWideScreen;
		private System.Windows.Forms.Button setNoteBookWideScreen;
		
		/// <summary>
		/// Created only when engine.dll exists. It carries the parsed new values from the click
		/// handler to patchIt.
		/// </summary>
		private VTMBResPatchLogic oVTMBResPatchLogic;


		private System.ComponentModel.Container components = null;

		public VTMBResPatchForm()
		{
			
			// The relative path is looked up in the current working directory, and without the
			// file the form stays empty. Main checks the same file before building the form.
			if (File.Exists("engine.dll"))
			{
				InitializeComponent();
				// This must follow InitializeComponent, because the logic constructor writes into
				// the labels and text boxes that it creates.
				oVTMBResPatchLogic = new VTMBResPatchLogic(this);
			}
				
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.x1new = new System.Windows.Forms.TextBox();
			this.y1new = new System.Windows.Forms.TextBox();
			this.y2new = new System.Windows.Forms.TextBox();
			this.x2new = new System.Windows.Forms.TextBox();
			this.y3new = new System.Windows.Forms.TextBox();
			this.x3new = new System.Windows.Forms.TextBox();
			this.y4new = new System.Windows.Forms.TextBox();
			this.x4new = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonPatchIt = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.x1old = new System.Windows.Forms.Label();
			this.x2old = new System.Windows.Forms.Label();
			this.x3old = new System.Windows.Forms.Label();
			this.x4old = new System.Windows.Forms.Label();
			this.y4old = new System.Windows.Forms.Label();
			this.y3old = new System.Windows.Forms.Label();
			this.y2old = new System.Windows.Forms.Label();
			this.y1old = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.QuitButton = new System.Windows.Forms.Button();
			this.setDefaultValues = new System.Windows.Forms.Button();
			this.statusLabel = new System.Windows.Forms.Label();
			this.setWideScreen = new System.Windows.Forms.Button();
			this.setNoteBookWideScreen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// x1new
			// 
			this.x1new.Location = new System.Drawing.Point(152, 48);
			this.x1new.Name = "x1new";
			this.x1new.TabIndex = 0;
			this.x1new.Text = "x1new";
			// 
			// y1new
			// 
			this.y1new.Location = new System.Drawing.Point(416, 48);
			this.y1new.Name = "y1new";
			this.y1new.TabIndex = 1;
			this.y1new.Text = "y1new";
			// 
			// y2new
			// 
			this.y2new.Location = new System.Drawing.Point(416, 96);
			this.y2new.Name = "y2new";
			this.y2new.TabIndex = 3;
			this.y2new.Text = "y2new";
			// 
			// x2new
			// 
			this.x2new.Location = new System.Drawing.Point(152, 96);
			this.x2new.Name = "x2new";
			this.x2new.TabIndex = 2;
			this.x2new.Text = "x2new";
			// 
			// y3new
			// 
			this.y3new.Location = new System.Drawing.Point(416, 144);
			this.y3new.Name = "y3new";
			this.y3new.TabIndex = 5;
			this.y3new.Text = "y3new";
			// 
			// x3new
			// 
			this.x3new.Location = new System.Drawing.Point(152, 144);
			this.x3new.Name = "x3new";
			this.x3new.TabIndex = 4;
			this.x3new.Text = "x3new";
			// 
			// y4new
			// 
			this.y4new.Location = new System.Drawing.Point(416, 200);
			this.y4new.Name = "y4new";
			this.y4new.TabIndex = 8;
			this.y4new.Text = "y4new";
			// 
			// x4new
			// 
			this.x4new.Location = new System.Drawing.Point(152, 200);
			this.x4new.Name = "x4new";
			this.x4new.TabIndex = 7;
			this.x4new.Text = "x4new";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(152, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 45;
			this.label1.Text = "New x-resolution";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(416, 16);
			this.label2.Name = "label2";
			this.label2.TabIndex = 9;
			this.label2.Text = "New y-resolution";
			// 
			// buttonPatchIt
			// 
			this.buttonPatchIt.Location = new System.Drawing.Point(248, 256);
			this.buttonPatchIt.Name = "buttonPatchIt";
			this.buttonPatchIt.Size = new System.Drawing.Size(112, 48);
			this.buttonPatchIt.TabIndex = 10;
			this.buttonPatchIt.Text = "Patch it";
			this.buttonPatchIt.Click += new System.EventHandler(this.buttonPatchIt_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 16);
			this.label3.Name = "label3";
			this.label3.TabIndex = 11;
			this.label3.Text = "old x-resolution";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(288, 16);
			this.label4.Name = "label4";
			this.label4.TabIndex = 12;
			this.label4.Text = "old y-resolution";
			// 
			// x1old
			// 
			this.x1old.Location = new System.Drawing.Point(40, 48);
			this.x1old.Name = "x1old";
			this.x1old.TabIndex = 13;
			this.x1old.Text = "x1old";
			// 
			// x2old
			// 
			this.x2old.Location = new System.Drawing.Point(40, 96);
			this.x2old.Name = "x2old";
			this.x2old.TabIndex = 14;
			this.x2old.Text = "x2old";
			// 
			// x3old
			// 
			this.x3old.Location = new System.Drawing.Point(40, 144);
			this.x3old.Name = "x3old";
			this.x3old.TabIndex = 15;
			this.x3old.Text = "x3old";
			// 
			// x4old
			// 
			this.x4old.Location = new System.Drawing.Point(40, 200);
			this.x4old.Name = "x4old";
			this.x4old.TabIndex = 16;
			this.x4old.Text = "x4old";
			// 
			// y4old
			// 
			this.y4old.Location = new System.Drawing.Point(288, 200);
			this.y4old.Name = "y4old";
			this.y4old.TabIndex = 20;
			this.y4old.Text = "y4old";
			// 
			// y3old
			// 
			this.y3old.Location = new System.Drawing.Point(288, 144);
			this.y3old.Name = "y3old";
			this.y3old.TabIndex = 19;
			this.y3old.Text = "y3old";
			// 
			// y2old
			// 
			this.y2old.Location = new System.Drawing.Point(288, 96);
			this.y2old.Name = "y2old";
			this.y2old.TabIndex = 18;
			this.y2old.Text = "y2old";
			// 
			// y1old
			// 
			this.y1old.Location = new System.Drawing.Point(288, 48);
			this.y1old.Name = "y1old";
			this.y1old.TabIndex = 17;
			this.y1old.Text = "y1old";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(232, 312);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(144, 32);
			this.label13.TabIndex = 21;
			this.label13.Text = "The original engine.dll will be stored as engine.dll.bak.";
			// 
			// QuitButton
			// 
			this.QuitButton.Location = new System.Drawing.Point(432, 264);
			this.QuitButton.Name = "QuitButton";
			this.QuitButton.TabIndex = 22;
			this.QuitButton.Text = "Quit It";
			this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
			// 
			// setDefaultValues
			// 
			this.setDefaultValues.Location = new System.Drawing.Point(8, 224);
			this.setDefaultValues.Name = "setDefaultValues";
			this.setDefaultValues.Size = new System.Drawing.Size(128, 32);
			this.setDefaultValues.TabIndex = 24;
			this.setDefaultValues.Text = "reset to default values";
			this.setDefaultValues.Click += new System.EventHandler(this.setDefaultValues_Click);
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(32, 352);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(544, 56);
			this.statusLabel.TabIndex = 46;
			this.statusLabel.Text = "Before patching, be adviced to make an additional backup copy of your original \'e" +
				"ngine.dll\' file. Be warned: Setting nonsense-resolutions that your hardware does" +
				" not support CAN in some circumstances damager your hardware. If you are unsure " +
				"about this, please click \'Quit It\' right now!";
			// 
			// setWideScreen
			// 
			this.setWideScreen.Location = new System.Drawing.Point(8, 256);
			this.setWideScreen.Name = "setWideScreen";
			this.setWideScreen.Size = new System.Drawing.Size(128, 32);
			this.setWideScreen.TabIndex = 47;
			this.setWideScreen.Text = "set to typical widescreen values";
			this.setWideScreen.Click += new System.EventHandler(this.setWideScreen_Click);
			// 
			// setNoteBookWideScreen
			// 
			this.setNoteBookWideScreen.Location = new System.Drawing.Point(8, 288);
			this.setNoteBookWideScreen.Name = "setNoteBookWideScreen";
			this.setNoteBookWideScreen.Size = new System.Drawing.Size(128, 32);
			this.setNoteBookWideScreen.TabIndex = 48;
			this.setNoteBookWideScreen.Text = "set to typical 16:10 widescreen resolutions";
			this.setNoteBookWideScreen.Click += new System.EventHandler(this.setNoteBookWideScreen_Click);
			// 
			// VTMBResPatchForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 421);
			this.Controls.Add(this.setNoteBookWideScreen);
			this.Controls.Add(this.setWideScreen);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.setDefaultValues);
			this.Controls.Add(this.QuitButton);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.y4old);
			this.Controls.Add(this.y3old);
			this.Controls.Add(this.y2old);
			this.Controls.Add(this.y1old);
			this.Controls.Add(this.x4old);
			this.Controls.Add(this.x3old);
			this.Controls.Add(this.x2old);
			this.Controls.Add(this.x1old);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.buttonPatchIt);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.y4new);
			this.Controls.Add(this.x4new);
			this.Controls.Add(this.y3new);
			this.Controls.Add(this.x3new);
			this.Controls.Add(this.y2new);
			this.Controls.Add(this.x2new);
			this.Controls.Add(this.y1new);
			this.Controls.Add(this.x1new);
			this.Name = "VTMBResPatchForm";
			this.Text = "Vampire the Masquerade: Bloodlines ResPatcher by norrara - all rights reserved" +
				".";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Without engine.dll in the working directory the program exits without showing a
			// window.
			if (File.Exists("engine.dll"))
				Application.Run(new VTMBResPatchForm());
		}
		private void buttonPatchIt_Click(object sender, System.EventArgs e)
		{
			// Every box is parsed even after an earlier one fails, so all invalid entries are
			// flagged in one click.
			bool allowPatch = true;
			try
			{
				// Convert.ToInt16 throws on non-numeric or empty text and on values outside -32768
				// to 32767. For example, "40000" overflows and "abc" fails to parse.
				oVTMBResPatchLogic.x1NewValue = Convert.ToInt16(x1new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				x1new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.y1NewValue = Convert.ToInt16(y1new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				y1new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.x2NewValue = Convert.ToInt16(x2new.Text);
			}
			catch (Exception etc) 
			{
				allowPatch = false;
				x2new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.y2NewValue = Convert.ToInt16(y2new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				y2new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.x3NewValue = Convert.ToInt16(x3new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				x3new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.y3NewValue = Convert.ToInt16(y3new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				y3new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.x4NewValue = Convert.ToInt16(x4new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				x4new.Text = "not a valid number";
			}
			try
			{
				oVTMBResPatchLogic.y4NewValue = Convert.ToInt16(y4new.Text);
			}
			catch (Exception etc)
			{
				allowPatch = false;
				y4new.Text = "not a valid number";
			}
			// Values parsed before a failure stay stored on the logic object, but the file is
			// written only when all eight parsed. Otherwise statusLabel keeps its previous text.
			if (allowPatch)
			{
				// patchIt returns false only when a write, flush or close fails. An exception from
				// its backup copy or file open is not caught here.
				allowPatch = oVTMBResPatchLogic.patchIt();
				if (allowPatch)
				{
					statusLabel.Text = "Patching successful!";		
				}
				else
				{
					statusLabel.Text = "Patching not successful! Try to reset to default values and patch again. If problems occur, please replace \'engine.dll\' with a working copy.";
				}
			}
			
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The presets only fill the text boxes, and the file changes only after Patch it.
		/// </summary>
		private void setDefaultValues_Click(object sender, System.EventArgs e)
		{
			x1new.Text = "800";
			y1new.Text = "600";
			x2new.Text = "1024";
			y2new.Text = "768";
			x3new.Text = "1280";
			y3new.Text = "1024";
			x4new.Text = "1600";
			y4new.Text = "1200";
		}

		/// <summary>
		/// Fills the boxes with 16:9 sizes, still subject to the same parsing on Patch it.
		/// </summary>
		private void setWideScreen_Click(object sender, System.EventArgs e)
		{
			x1new.Text = "854";
			y1new.Text = "480";
			x2new.Text = "1280";
			y2new.Text = "720";
			x3new.Text = "1366";
			y3new.Text = "768";
			x4new.Text = "1920";
			y4new.Text = "1080";
		}
		/// <summary>
		/// Fills the boxes with 16:10 sizes. 1920 and 1200 both fit in a short.
		/// </summary>
		private void setNoteBookWideScreen_Click(object sender, System.EventArgs e)
		{
			x1new.Text = "1280";
			y1new.Text = "800";
			x2new.Text = "1440";
			y2new.Text = "900";
			x3new.Text = "1680";
			y3new.Text = "1050";
			x4new.Text = "1920";
			y4new.Text = "1200";
		}
	
	}
}
