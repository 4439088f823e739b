/*
 * Shows the sample browser grid for a business tier and its setup parameters, inheriting the
 * selection behaviour of BrowserSelectBaseDlg. Rows picked by hand are keyed by the SamplesID
 * column. On load the dialog first applies the browser data, then restores its state from the
 * parameters, then hides the options panel. The overrides only pass through to the base class.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Topos.DatabaseTypes;
using Topos.TPDBConnection;

using Sherpa.DataTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.BSTierInterface;

namespace ZalsaLia.Data
{
    public class BrowserSelectionDlg : BrowserSelectBaseDlg
    {
        SampleBrowserParam mSmplBrowserParam;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default constructor
        /// </summary>
        public BrowserSelectionDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the dialog for the given business tier and browser parameters
        /// </summary>
        /// <param name="bsTier"></param>
        /// <param name="brParam"></param>
        public BrowserSelectionDlg(BSTier bsTier, ISetupParams brParam): base(bsTier, brParam)
        {
            InitializeComponent();
            // The cast gives null when brParam is not a SampleBrowserParam, so this field can be
            // null while the base class still holds brParam.
            mSmplBrowserParam = brParam as SampleBrowserParam;
        }

        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose; the base class is called
            // in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region DataSet manual selection key
        protected override string DefineManualSelectKey()
        {
            // This is the same SamplesID key the business tier uses to relate the Samples and
            // Elements tables.
            return "SamplesID";
        }
        #endregion DataSet manual selection key

        #region Browser Parameter initializer

        protected override void InitToBrowserParam()
        {
            base.InitToBrowserParam();
        }

        protected override void InitFromBrowserParam()
        {
            base.InitFromBrowserParam();
        }

        protected override void OnFilterCleared()
        {
            base.OnFilterCleared();
        }

        #endregion Browser Parameter initializer
		
        #region Windows Form Designer generated code

		/// <summary>
		/// Windows Form generated code.
		/// </summary>
		private void InitializeComponent()
        {
            panelData.SuspendLayout();
            panelButtons.SuspendLayout();
            pnlSelected.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlMonitor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelData
            // 
            this.panelData.Size = new System.Drawing.Size(805, 502);
            // 
            // pnlOptions
            // 
            this.pnlOptions.Location = new System.Drawing.Point(0, 502);
            this.pnlOptions.Size = new System.Drawing.Size(965, 104);
            // 
            // panelButtons
            // 
            this.panelButtons.Location = new System.Drawing.Point(0, 606);
            this.panelButtons.Size = new System.Drawing.Size(965, 64);
            // 
            // pnlSelected
            // 
            this.pnlSelected.Location = new System.Drawing.Point(0, 462);
            this.pnlSelected.Size = new System.Drawing.Size(805, 40);
            // 
            // pnlMain
            // 
            this.pnlMain.Size = new System.Drawing.Size(965, 502);
            // 
            // pnlTabs
            // 
            this.pnlTabs.Size = new System.Drawing.Size(160, 502);
            // 
            // pnlMonitor
            // 
            this.pnlMonitor.Size = new System.Drawing.Size(965, 64);
            // 
            // ultraGrid1
            // 
            this.ultraGrid1.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraGrid1.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGrid1.DisplayLayout.Override.RowFilterAction = Infragistics.Win.UltraWinGrid.RowFilterAction.FilterRowUi;
            this.ultraGrid1.Size = new System.Drawing.Size(805, 462);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(584, 6);
            // 
            // btnDeselectAll
            // 
            this.btnDeselectAll.Location = new System.Drawing.Point(694, 6);
            // 
            // btnMonitorOK
            // 
            this.btnMonitorOK.Location = new System.Drawing.Point(786, 16);
            // 
            // BrowserSelectionDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(965, 670);
            this.Name = "BrowserSelectionDlg";
            this.Load += new System.EventHandler(this.BrowserSelectionDlg_Load);
            this.panelData.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.pnlSelected.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMonitor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid1)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion

        private void BrowserSelectionDlg_Load(object sender, System.EventArgs e)
		{
            // Data is applied before InitFromBrowserParam, so the parameters are restored onto a
            // grid that already holds rows.
            ApplyBrowserData();

			InitFromBrowserParam();
        
            // Options panel is not used
            pnlOptions.Visible = false;
        }


    }
}
