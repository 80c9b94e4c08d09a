namespace KML_Tool {
    partial class Form1 {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.buttonOpenAirKml = new System.Windows.Forms.Button();
            this.buttonOpenAirLayers = new System.Windows.Forms.Button();
            this.buttonAirCheck = new System.Windows.Forms.Button();
            this.buttonSuaKml = new System.Windows.Forms.Button();
            this.buttonIgcKml = new System.Windows.Forms.Button();
            this.labelExaggeration = new System.Windows.Forms.Label();
            this.numericExaggeration = new System.Windows.Forms.NumericUpDown();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.textStartDate = new System.Windows.Forms.TextBox();
            this.labelEndDate = new System.Windows.Forms.Label();
            this.textEndDate = new System.Windows.Forms.TextBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.numericVersion = new System.Windows.Forms.NumericUpDown();
            this.labelOutput = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.numericExaggeration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericVersion)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOpenAirKml
            // 
            this.buttonOpenAirKml.Location = new System.Drawing.Point(12, 12);
            this.buttonOpenAirKml.Name = "buttonOpenAirKml";
            this.buttonOpenAirKml.Size = new System.Drawing.Size(220, 23);
            this.buttonOpenAirKml.TabIndex = 0;
            this.buttonOpenAirKml.Text = "OpenAir -> KML";
            this.buttonOpenAirKml.UseVisualStyleBackColor = true;
            this.buttonOpenAirKml.Click += new System.EventHandler(this.buttonOpenAirKml_Click);
            // 
            // buttonOpenAirLayers
            // 
            this.buttonOpenAirLayers.Location = new System.Drawing.Point(12, 41);
            this.buttonOpenAirLayers.Name = "buttonOpenAirLayers";
            this.buttonOpenAirLayers.Size = new System.Drawing.Size(220, 23);
            this.buttonOpenAirLayers.TabIndex = 1;
            this.buttonOpenAirLayers.Text = "OpenAir -> layered KML";
            this.buttonOpenAirLayers.UseVisualStyleBackColor = true;
            this.buttonOpenAirLayers.Click += new System.EventHandler(this.buttonOpenAirLayers_Click);
            // 
            // buttonAirCheck
            // 
            this.buttonAirCheck.Location = new System.Drawing.Point(12, 70);
            this.buttonAirCheck.Name = "buttonAirCheck";
            this.buttonAirCheck.Size = new System.Drawing.Size(220, 23);
            this.buttonAirCheck.TabIndex = 2;
            this.buttonAirCheck.Text = "OpenAir -> AirCheck JavaScript";
            this.buttonAirCheck.UseVisualStyleBackColor = true;
            this.buttonAirCheck.Click += new System.EventHandler(this.buttonAirCheck_Click);
            // 
            // buttonSuaKml
            // 
            this.buttonSuaKml.Location = new System.Drawing.Point(12, 99);
            this.buttonSuaKml.Name = "buttonSuaKml";
            this.buttonSuaKml.Size = new System.Drawing.Size(220, 23);
            this.buttonSuaKml.TabIndex = 3;
            this.buttonSuaKml.Text = "SUA -> KML";
            this.buttonSuaKml.UseVisualStyleBackColor = true;
            this.buttonSuaKml.Click += new System.EventHandler(this.buttonSuaKml_Click);
            // 
            // buttonIgcKml
            // 
            this.buttonIgcKml.Location = new System.Drawing.Point(12, 128);
            this.buttonIgcKml.Name = "buttonIgcKml";
            this.buttonIgcKml.Size = new System.Drawing.Size(220, 23);
            this.buttonIgcKml.TabIndex = 4;
            this.buttonIgcKml.Text = "IGC -> KML";
            this.buttonIgcKml.UseVisualStyleBackColor = true;
            this.buttonIgcKml.Click += new System.EventHandler(this.buttonIgcKml_Click);
            // 
            // labelExaggeration
            // 
            this.labelExaggeration.AutoSize = true;
            this.labelExaggeration.Location = new System.Drawing.Point(250, 17);
            this.labelExaggeration.Name = "labelExaggeration";
            this.labelExaggeration.Size = new System.Drawing.Size(150, 13);
            this.labelExaggeration.TabIndex = 5;
            this.labelExaggeration.Text = "Elevation exaggeration (1-3)";
            // 
            // numericExaggeration
            // 
            this.numericExaggeration.Location = new System.Drawing.Point(440, 14);
            this.numericExaggeration.Maximum = new decimal(new int[] { 3, 0, 0, 0 });
            this.numericExaggeration.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericExaggeration.Name = "numericExaggeration";
            this.numericExaggeration.Size = new System.Drawing.Size(80, 20);
            this.numericExaggeration.TabIndex = 6;
            this.numericExaggeration.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelStartDate
            // 
            this.labelStartDate.AutoSize = true;
            this.labelStartDate.Location = new System.Drawing.Point(250, 46);
            this.labelStartDate.Name = "labelStartDate";
            this.labelStartDate.Size = new System.Drawing.Size(170, 13);
            this.labelStartDate.TabIndex = 7;
            this.labelStartDate.Text = "AirCheck start date (yyyyMMdd)";
            // 
            // textStartDate
            // 
            this.textStartDate.Location = new System.Drawing.Point(440, 43);
            this.textStartDate.Name = "textStartDate";
            this.textStartDate.Size = new System.Drawing.Size(80, 20);
            this.textStartDate.TabIndex = 8;
            // 
            // labelEndDate
            // 
            this.labelEndDate.AutoSize = true;
            this.labelEndDate.Location = new System.Drawing.Point(250, 75);
            this.labelEndDate.Name = "labelEndDate";
            this.labelEndDate.Size = new System.Drawing.Size(170, 13);
            this.labelEndDate.TabIndex = 9;
            this.labelEndDate.Text = "AirCheck end date (optional)";
            // 
            // textEndDate
            // 
            this.textEndDate.Location = new System.Drawing.Point(440, 72);
            this.textEndDate.Name = "textEndDate";
            this.textEndDate.Size = new System.Drawing.Size(80, 20);
            this.textEndDate.TabIndex = 10;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(250, 104);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(140, 13);
            this.labelVersion.TabIndex = 11;
            this.labelVersion.Text = "AirCheck version (1 or 2)";
            // 
            // numericVersion
            // 
            this.numericVersion.Location = new System.Drawing.Point(440, 101);
            this.numericVersion.Maximum = new decimal(new int[] { 2, 0, 0, 0 });
            this.numericVersion.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericVersion.Name = "numericVersion";
            this.numericVersion.Size = new System.Drawing.Size(80, 20);
            this.numericVersion.TabIndex = 12;
            this.numericVersion.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // labelOutput
            // 
            this.labelOutput.AutoSize = true;
            this.labelOutput.Location = new System.Drawing.Point(12, 166);
            this.labelOutput.Name = "labelOutput";
            this.labelOutput.Size = new System.Drawing.Size(0, 13);
            this.labelOutput.TabIndex = 13;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 192);
            this.Controls.Add(this.buttonOpenAirKml);
            this.Controls.Add(this.buttonOpenAirLayers);
            this.Controls.Add(this.buttonAirCheck);
            this.Controls.Add(this.buttonSuaKml);
            this.Controls.Add(this.buttonIgcKml);
            this.Controls.Add(this.labelExaggeration);
            this.Controls.Add(this.numericExaggeration);
            this.Controls.Add(this.labelStartDate);
            this.Controls.Add(this.textStartDate);
            this.Controls.Add(this.labelEndDate);
            this.Controls.Add(this.textEndDate);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.numericVersion);
            this.Controls.Add(this.labelOutput);
            this.Name = "Form1";
            this.Text = "KML Tool";
            ((System.ComponentModel.ISupportInitialize)(this.numericExaggeration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericVersion)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonOpenAirKml;
        private System.Windows.Forms.Button buttonOpenAirLayers;
        private System.Windows.Forms.Button buttonAirCheck;
        private System.Windows.Forms.Button buttonSuaKml;
        private System.Windows.Forms.Button buttonIgcKml;
        private System.Windows.Forms.Label labelExaggeration;
        private System.Windows.Forms.NumericUpDown numericExaggeration;
        private System.Windows.Forms.Label labelStartDate;
        private System.Windows.Forms.TextBox textStartDate;
        private System.Windows.Forms.Label labelEndDate;
        private System.Windows.Forms.TextBox textEndDate;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.NumericUpDown numericVersion;
        private System.Windows.Forms.Label labelOutput;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
    }
}
