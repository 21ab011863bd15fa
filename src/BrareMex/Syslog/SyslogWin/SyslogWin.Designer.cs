namespace BrareMex.Syslog.SyslogWin
{
    partial class SyslogWin
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentFilesSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.caseSensitiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forceRegExToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showOnlyMatchingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decodeQ931ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.decodeJsonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.fontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highlightColourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.searchLabel = new System.Windows.Forms.ToolStripLabel();
            this.comboBoxSearch = new System.Windows.Forms.ToolStripComboBox();
            this.setDefaultSearchButton = new System.Windows.Forms.ToolStripButton();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.listBoxAll = new System.Windows.Forms.ListBox();
            this.contextMenuStripLine = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.editContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listBoxMatches = new System.Windows.Forms.ListBox();
            this.textBoxDetails = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuStripLine.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(800, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.recentFilesSeparator});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.exportToolStripMenuItem.Text = "&Export to Wireshark...";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // recentFilesSeparator
            // 
            this.recentFilesSeparator.Name = "recentFilesSeparator";
            this.recentFilesSeparator.Size = new System.Drawing.Size(197, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.caseSensitiveToolStripMenuItem,
            this.forceRegExToolStripMenuItem,
            this.showOnlyMatchingToolStripMenuItem,
            this.decodeQ931ToolStripMenuItem,
            this.decodeJsonToolStripMenuItem,
            this.optionsSeparator,
            this.fontToolStripMenuItem,
            this.highlightColourToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // caseSensitiveToolStripMenuItem
            // 
            this.caseSensitiveToolStripMenuItem.CheckOnClick = true;
            this.caseSensitiveToolStripMenuItem.Name = "caseSensitiveToolStripMenuItem";
            this.caseSensitiveToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.caseSensitiveToolStripMenuItem.Text = "Case sensitive search";
            this.caseSensitiveToolStripMenuItem.Click += new System.EventHandler(this.caseSensitiveToolStripMenuItem_Click);
            // 
            // forceRegExToolStripMenuItem
            // 
            this.forceRegExToolStripMenuItem.CheckOnClick = true;
            this.forceRegExToolStripMenuItem.Name = "forceRegExToolStripMenuItem";
            this.forceRegExToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.forceRegExToolStripMenuItem.Text = "Force regular expressions";
            this.forceRegExToolStripMenuItem.Click += new System.EventHandler(this.forceRegExToolStripMenuItem_Click);
            // 
            // showOnlyMatchingToolStripMenuItem
            // 
            this.showOnlyMatchingToolStripMenuItem.CheckOnClick = true;
            this.showOnlyMatchingToolStripMenuItem.Name = "showOnlyMatchingToolStripMenuItem";
            this.showOnlyMatchingToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.showOnlyMatchingToolStripMenuItem.Text = "Show only matching context menu items";
            this.showOnlyMatchingToolStripMenuItem.Click += new System.EventHandler(this.showOnlyMatchingToolStripMenuItem_Click);
            // 
            // decodeQ931ToolStripMenuItem
            // 
            this.decodeQ931ToolStripMenuItem.CheckOnClick = true;
            this.decodeQ931ToolStripMenuItem.Name = "decodeQ931ToolStripMenuItem";
            this.decodeQ931ToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.decodeQ931ToolStripMenuItem.Text = "Decode Q.931";
            this.decodeQ931ToolStripMenuItem.Click += new System.EventHandler(this.decodeQ931ToolStripMenuItem_Click);
            // 
            // decodeJsonToolStripMenuItem
            // 
            this.decodeJsonToolStripMenuItem.CheckOnClick = true;
            this.decodeJsonToolStripMenuItem.Name = "decodeJsonToolStripMenuItem";
            this.decodeJsonToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.decodeJsonToolStripMenuItem.Text = "Decode JSON";
            this.decodeJsonToolStripMenuItem.Click += new System.EventHandler(this.decodeJsonToolStripMenuItem_Click);
            // 
            // optionsSeparator
            // 
            this.optionsSeparator.Name = "optionsSeparator";
            this.optionsSeparator.Size = new System.Drawing.Size(287, 6);
            // 
            // fontToolStripMenuItem
            // 
            this.fontToolStripMenuItem.Name = "fontToolStripMenuItem";
            this.fontToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.fontToolStripMenuItem.Text = "Font...";
            this.fontToolStripMenuItem.Click += new System.EventHandler(this.fontToolStripMenuItem_Click);
            // 
            // highlightColourToolStripMenuItem
            // 
            this.highlightColourToolStripMenuItem.Name = "highlightColourToolStripMenuItem";
            this.highlightColourToolStripMenuItem.Size = new System.Drawing.Size(290, 22);
            this.highlightColourToolStripMenuItem.Text = "Highlight colour...";
            this.highlightColourToolStripMenuItem.Click += new System.EventHandler(this.highlightColourToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchLabel,
            this.comboBoxSearch,
            this.setDefaultSearchButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(800, 25);
            this.toolStrip.TabIndex = 1;
            // 
            // searchLabel
            // 
            this.searchLabel.Name = "searchLabel";
            this.searchLabel.Size = new System.Drawing.Size(45, 22);
            this.searchLabel.Text = "Search:";
            // 
            // comboBoxSearch
            // 
            this.comboBoxSearch.Name = "comboBoxSearch";
            this.comboBoxSearch.Size = new System.Drawing.Size(400, 25);
            this.comboBoxSearch.SelectedIndexChanged += new System.EventHandler(this.comboBoxSearch_SelectedIndexChanged);
            this.comboBoxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxSearch_KeyDown);
            // 
            // setDefaultSearchButton
            // 
            this.setDefaultSearchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.setDefaultSearchButton.Name = "setDefaultSearchButton";
            this.setDefaultSearchButton.Size = new System.Drawing.Size(120, 22);
            this.setDefaultSearchButton.Text = "Set as default search";
            this.setDefaultSearchButton.Click += new System.EventHandler(this.setDefaultSearchButton_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 49);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listBoxAll);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.listBoxMatches);
            this.splitContainer.Size = new System.Drawing.Size(800, 421);
            this.splitContainer.SplitterDistance = 250;
            this.splitContainer.TabIndex = 2;
            // 
            // listBoxAll
            // 
            this.listBoxAll.ContextMenuStrip = this.contextMenuStripLine;
            this.listBoxAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxAll.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxAll.IntegralHeight = false;
            this.listBoxAll.Location = new System.Drawing.Point(0, 0);
            this.listBoxAll.Name = "listBoxAll";
            this.listBoxAll.Size = new System.Drawing.Size(800, 250);
            this.listBoxAll.TabIndex = 0;
            this.listBoxAll.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
            this.listBoxAll.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listBoxAll.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseDown);
            // 
            // contextMenuStripLine
            // 
            this.contextMenuStripLine.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editContextMenuSeparator,
            this.editContextMenuToolStripMenuItem});
            this.contextMenuStripLine.Name = "contextMenuStripLine";
            this.contextMenuStripLine.Size = new System.Drawing.Size(200, 32);
            this.contextMenuStripLine.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLine_Opening);
            // 
            // editContextMenuSeparator
            // 
            this.editContextMenuSeparator.Name = "editContextMenuSeparator";
            this.editContextMenuSeparator.Size = new System.Drawing.Size(197, 6);
            // 
            // editContextMenuToolStripMenuItem
            // 
            this.editContextMenuToolStripMenuItem.Name = "editContextMenuToolStripMenuItem";
            this.editContextMenuToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.editContextMenuToolStripMenuItem.Text = "Edit context menu...";
            this.editContextMenuToolStripMenuItem.Click += new System.EventHandler(this.editContextMenuToolStripMenuItem_Click);
            // 
            // listBoxMatches
            // 
            this.listBoxMatches.ContextMenuStrip = this.contextMenuStripLine;
            this.listBoxMatches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMatches.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxMatches.IntegralHeight = false;
            this.listBoxMatches.Location = new System.Drawing.Point(0, 0);
            this.listBoxMatches.Name = "listBoxMatches";
            this.listBoxMatches.Size = new System.Drawing.Size(800, 167);
            this.listBoxMatches.TabIndex = 0;
            this.listBoxMatches.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
            this.listBoxMatches.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listBoxMatches.DoubleClick += new System.EventHandler(this.listBoxMatches_DoubleClick);
            this.listBoxMatches.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseDown);
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBoxDetails.Location = new System.Drawing.Point(0, 470);
            this.textBoxDetails.Multiline = true;
            this.textBoxDetails.Name = "textBoxDetails";
            this.textBoxDetails.ReadOnly = true;
            this.textBoxDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxDetails.Size = new System.Drawing.Size(800, 130);
            this.textBoxDetails.TabIndex = 3;
            this.textBoxDetails.WordWrap = false;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "trc";
            this.saveFileDialog.Filter = "EyeSDN trace (*.trc)|*.trc|All files (*.*)|*.*";
            // 
            // SyslogWin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.textBoxDetails);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "SyslogWin";
            this.Text = "SyslogWin";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SyslogWin_FormClosed);
            this.Load += new System.EventHandler(this.SyslogWin_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.contextMenuStripLine.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        internal System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator recentFilesSeparator;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem caseSensitiveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem forceRegExToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showOnlyMatchingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem decodeQ931ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem decodeJsonToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator optionsSeparator;
        private System.Windows.Forms.ToolStripMenuItem fontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highlightColourToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel searchLabel;
        internal System.Windows.Forms.ToolStripComboBox comboBoxSearch;
        private System.Windows.Forms.ToolStripButton setDefaultSearchButton;
        internal System.Windows.Forms.SplitContainer splitContainer;
        internal System.Windows.Forms.ListBox listBoxAll;
        internal System.Windows.Forms.ContextMenuStrip contextMenuStripLine;
        private System.Windows.Forms.ToolStripSeparator editContextMenuSeparator;
        private System.Windows.Forms.ToolStripMenuItem editContextMenuToolStripMenuItem;
        internal System.Windows.Forms.ListBox listBoxMatches;
        internal System.Windows.Forms.TextBox textBoxDetails;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.ColorDialog colorDialog;
    }
}
