namespace GreatPlayer.Models
{
    partial class ExpTreeコントロール
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.expTreeView = new ExpTreeLib.ExpTree();
            this.SuspendLayout();
            // 
            // expTreeView
            // 
            this.expTreeView.AllowFolderRename = false;
            this.expTreeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.expTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expTreeView.Location = new System.Drawing.Point(0, 0);
            this.expTreeView.Name = "expTreeView";
            this.expTreeView.ShowRootLines = false;
            this.expTreeView.Size = new System.Drawing.Size(150, 150);
            this.expTreeView.StartUpDirectory = ExpTreeLib.ExpTree.StartDir.Desktop;
            this.expTreeView.TabIndex = 0;
            this.expTreeView.ExpTreeNodeSelected += new ExpTreeLib.ExpTree.ExpTreeNodeSelectedEventHandler(this.ExpTreeView_ExpTreeNodeSelected);
            this.expTreeView.Click += new System.EventHandler(this.ExpTreeView_Click);
            // 
            // ExpTreeコントロール
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expTreeView);
            this.Name = "ExpTreeコントロール";
            this.ResumeLayout(false);

        }

        #endregion

        private ExpTreeLib.ExpTree expTreeView;
    }
}
