using Microsoft.Web.WebView2.Core;

namespace BRASATEC.Desktop.WinForms.Licensing
{
    /// <summary>Designer code for RequestSignInForm.</summary>
    partial class RequestSignInForm
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> Required method for Designer support. </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestSignInForm));
            _webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            _progressBar = new System.Windows.Forms.ProgressBar();
            _progressPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(_webView)).BeginInit();
            _progressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _webView
            // 
            _webView.CreationProperties = null;
            _webView.DefaultBackgroundColor = System.Drawing.Color.White;
            _webView.Dock = System.Windows.Forms.DockStyle.Fill;
            _webView.Location = new System.Drawing.Point(0, 0);
            _webView.Name = "_webView";
            _webView.Size = new System.Drawing.Size(584, 661);
            _webView.TabIndex = 0;
            _webView.Visible = false;
            _webView.ZoomFactor = 1D;
            _webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            _webView.NavigationStarting += WebView_NavigationStarting;
            _webView.NavigationCompleted += WebView_NavigationCompleted;
            // 
            // _progressBar
            // 
            _progressBar.Location = new System.Drawing.Point(94, 319);
            _progressBar.Name = "_progressBar";
            _progressBar.Size = new System.Drawing.Size(396, 23);
            _progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            _progressBar.TabIndex = 1;
            // 
            // _progressPanel
            // 
            _progressPanel.BackColor = System.Drawing.Color.White;
            _progressPanel.Controls.Add(_progressBar);
            _progressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _progressPanel.Location = new System.Drawing.Point(0, 0);
            _progressPanel.Name = "_progressPanel";
            _progressPanel.Size = new System.Drawing.Size(584, 661);
            _progressPanel.TabIndex = 2;
            // 
            // RequestSignInForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(584, 661);
            this.Controls.Add(_progressPanel);
            this.Controls.Add(_webView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestSignInForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sign in to Valletec Software Account";
            ((System.ComponentModel.ISupportInitialize)(_webView)).EndInit();
            _progressPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Microsoft.Web.WebView2.WinForms.WebView2 _webView;
        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.Panel _progressPanel;
    }
}
