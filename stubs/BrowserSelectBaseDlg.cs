// Stand-in for the host framework's sample browser dialog (Sherpa.SherpaBSTier.BrowserSelectBaseDlg):
// a plain Windows Forms dialog with the panels, grid and buttons that a data type's browser lays
// out. It shows the business tier's browser data and keeps the keys of the chosen rows in the
// session's parameters.
using System;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Sherpa.SherpaBSTier
{
    public abstract class BrowserSelectBaseDlg : Form, IBSTierSetup
    {
        protected Panel panelData = new Panel();
        protected Panel pnlOptions = new Panel();
        protected Panel panelButtons = new Panel();
        protected Panel pnlSelected = new Panel();
        protected Panel pnlMain = new Panel();
        protected Panel pnlTabs = new Panel();
        protected Panel pnlMonitor = new Panel();
        protected UltraGrid ultraGrid1 = new UltraGrid();
        protected Button btnSelectAll = new Button();
        protected Button btnDeselectAll = new Button();
        protected Button btnMonitorOK = new Button();
        protected Button btnOK = new Button();
        protected Button btnCancel = new Button();

        private BSTier mBSTier;
        private BrowserSelectBaseParam mBrowserParam;
        private bool mStatus;

        protected BrowserSelectBaseDlg()
        {
            ultraGrid1.Name = "ultraGrid1";
            ultraGrid1.Dock = DockStyle.Fill;
            pnlSelected.Dock = DockStyle.Bottom;
            panelData.Dock = DockStyle.Fill;
            panelData.Controls.AddRange(new Control[] { ultraGrid1, pnlSelected });
            pnlTabs.Dock = DockStyle.Left;
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Controls.AddRange(new Control[] { panelData, pnlTabs });
            pnlOptions.Dock = DockStyle.Bottom;

            InitButton(btnSelectAll, "btnSelectAll", "Select All", 0);
            InitButton(btnDeselectAll, "btnDeselectAll", "Deselect All", 0);
            InitButton(btnOK, "btnOK", "OK", 786);
            InitButton(btnCancel, "btnCancel", "Cancel", 876);
            InitButton(btnMonitorOK, "btnMonitorOK", "OK", 0);
            btnSelectAll.Click += delegate { ultraGrid1.SelectAll(); };
            btnDeselectAll.Click += delegate { ultraGrid1.ClearSelection(); };
            btnOK.Click += OnOK;
            btnMonitorOK.Click += OnOK;
            btnCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Controls.AddRange(new Control[] { btnSelectAll, btnDeselectAll, btnOK, btnCancel });
            pnlMonitor.Dock = DockStyle.Bottom;
            pnlMonitor.Visible = false;
            pnlMonitor.Controls.Add(btnMonitorOK);

            Controls.AddRange(new Control[] { pnlMain, pnlOptions, panelButtons, pnlMonitor });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Select Samples";
        }

        protected BrowserSelectBaseDlg(BSTier bsTier, ISetupParams brParam) : this()
        {
            mBSTier = bsTier;
            mBrowserParam = (BrowserSelectBaseParam)brParam;
        }

        private static void InitButton(Button button, string name, string text, int left)
        {
            button.Name = name;
            button.Text = text;
            button.Location = new System.Drawing.Point(left, 6);
        }

        /// <summary>
        /// The column whose values identify the chosen rows in the parameters' SampleIDs.
        /// </summary>
        protected abstract string DefineManualSelectKey();

        /// <summary>
        /// Shows the rows of the business tier's browser data.
        /// </summary>
        protected void ApplyBrowserData()
        {
            ultraGrid1.DataSource = mBSTier.GetBrowserData().Tables[0];
        }

        /// <summary>
        /// Selects the rows whose keys are in the parameters.
        /// </summary>
        protected virtual void InitFromBrowserParam()
        {
            ultraGrid1.ClearSelection();
            foreach (DataGridViewRow row in ultraGrid1.Rows)
                row.Selected = mBrowserParam.SampleIDs.Contains(KeyOf(row));
        }

        /// <summary>
        /// Writes the keys of the selected rows into the parameters.
        /// </summary>
        protected virtual void InitToBrowserParam()
        {
            mBrowserParam.SampleIDs.Clear();
            foreach (DataGridViewRow row in ultraGrid1.Rows)
            {
                if (row.Selected)
                    mBrowserParam.SampleIDs.Add(KeyOf(row));
            }
        }

        /// <summary>
        /// Called when the grid's filter is cleared; this grid has no filter row.
        /// </summary>
        protected virtual void OnFilterCleared()
        {
        }

        private object KeyOf(DataGridViewRow row)
        {
            return ((DataRowView)row.DataBoundItem)[DefineManualSelectKey()];
        }

        private void OnOK(object sender, EventArgs e)
        {
            InitToBrowserParam();
            mStatus = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        public void Execute()
        {
            ShowDialog();
        }

        public bool GetStatus()
        {
            return mStatus;
        }
    }
}
