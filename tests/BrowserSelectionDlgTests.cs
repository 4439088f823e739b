/*
 * Drives the browser-selection dialog over a two-file "Samples File" session. A private subclass
 * exposes the dialog's grid, options panel and OK button. The dialog is shown with sample 1
 * already chosen, and the test checks the grid's rows, which row starts selected and that the
 * options panel is hidden. It then selects the second row, clicks OK, and reads the choice back
 * from the session's SampleIDs.
 */
using System.Collections;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Sherpa.SherpaBSTier;
using Xunit;

namespace ZalsaLia.Data.Tests
{
    public class BrowserSelectionDlgTests
    {
        /// <summary>
        /// The dialog, with its controls in reach of the test.
        /// </summary>
        private class Dlg : BrowserSelectionDlg
        {
            public Dlg(BSTier bsTier, ISetupParams brParam) : base(bsTier, brParam)
            {
            }

            public UltraGrid Grid { get { return ultraGrid1; } }
            public Panel Options { get { return pnlOptions; } }
            public Button OK { get { return btnOK; } }
        }

        [Fact]
        public void ChosenRowGoesIntoSampleIDs()
        {
            string folder = ResultFiles.NewFolder();
            FileParams fileParams;
            BSTier bsTier = ResultFiles.Connect("Samples File", out fileParams,
                ResultFiles.Write(folder, "a.txt", "Steel A", "70.5"), ResultFiles.Write(folder, "b.txt", "Steel B", "68.1"));
            fileParams.SampleIDs.Add(1);

            using (Dlg dlg = new Dlg(bsTier, fileParams))
            {
                // Show creates the form and its controls, so the checks below see the grid as the
                // user would see it.
                dlg.Show();
                Assert.Equal(2, dlg.Grid.Rows.Count);
                Assert.True(dlg.Grid.Rows[0].Selected);
                Assert.False(dlg.Options.Visible);

                // The first row starts selected, so it is cleared first; otherwise the second row
                // would be selected alongside it.
                dlg.Grid.ClearSelection();
                dlg.Grid.Rows[1].Selected = true;
                dlg.OK.PerformClick();
                // The earlier ID 1 is gone, so OK rebuilds SampleIDs from the grid's selection
                // rather than adding to the list.
                Assert.Equal(new ArrayList { 2 }, fileParams.SampleIDs);
                Assert.True(dlg.GetStatus());
            }
        }
    }
}
