// Stand-in for the Infragistics grid control (Infragistics.Win, Infragistics.Win.UltraWinGrid):
// a DataGridView that shows a bound table and lets its rows be selected. The layout settings
// take effect where DataGridView has the like; it has no filter row.
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum UIElementBorderStyle
    {
        Default,
        Solid
    }

    public enum DefaultableBoolean
    {
        Default,
        True
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum CellClickAction
    {
        Default,
        RowSelect
    }

    public enum RowFilterAction
    {
        Default,
        FilterRowUi
    }

    public class UltraGrid : DataGridView
    {
        private UltraGridLayout mDisplayLayout;

        public UltraGrid()
        {
            mDisplayLayout = new UltraGridLayout(this);
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }

        public UltraGridLayout DisplayLayout
        {
            get { return mDisplayLayout; }
        }
    }

    public class UltraGridLayout
    {
        private UltraGrid mGrid;
        private UltraGridOverride mOverride;
        private Infragistics.Win.UIElementBorderStyle mBorderStyle;

        public UltraGridLayout(UltraGrid grid)
        {
            mGrid = grid;
            mOverride = new UltraGridOverride(grid);
        }

        public UltraGridOverride Override
        {
            get { return mOverride; }
        }

        public Infragistics.Win.UIElementBorderStyle BorderStyle
        {
            get { return mBorderStyle; }
            set
            {
                mBorderStyle = value;
                mGrid.BorderStyle = value == Infragistics.Win.UIElementBorderStyle.Solid ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }
    }

    public class UltraGridOverride
    {
        private UltraGrid mGrid;
        private CellClickAction mCellClickAction;

        public UltraGridOverride(UltraGrid grid)
        {
            mGrid = grid;
        }

        /// <summary>
        /// Only stored here: setting AllowRowFiltering or RowFilterAction changes nothing on the
        /// grid, whereas on the Infragistics grid AllowRowFiltering set to True turns on row
        /// filtering.
        /// </summary>
        public Infragistics.Win.DefaultableBoolean AllowRowFiltering { get; set; }

        public RowFilterAction RowFilterAction { get; set; }

        public CellClickAction CellClickAction
        {
            get { return mCellClickAction; }
            set
            {
                mCellClickAction = value;
                mGrid.SelectionMode = value == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            }
        }
    }
}
