/*
 * Stretches the last visible, non-frozen column of the grid so that the columns fill its width,
 * and redoes this on every resize or when ForceResize is called. The type's static constructor
 * runs MonoGridColumnLookup.Apply once, before the type is first used.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class CustomDataGridView : DataGridView
    {
        static CustomDataGridView()
        {
            MonoGridColumnLookup.Apply();
        }

        public void ForceResize()
        {
            OnResize(new EventArgs());
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (Columns.Count == 0) { return; }

            DataGridViewColumn oVisibleColumns = null;
            int fixColumnsWidth;
            int avalaibleWidth;

            // The loop keeps the last match in Columns collection order, which may differ from
            // display order.
            foreach (DataGridViewColumn oColumn in Columns)
            {
                if (oColumn.Visible && oColumn.Frozen == false)
                {
                    oVisibleColumns = oColumn;
                }
            }

            if (oVisibleColumns == null) { return; }

            // The column is sized to its content first, so that the sum below uses its natural
            // width.
            oVisibleColumns.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            AutoResizeColumn(oVisibleColumns.Index);

            fixColumnsWidth = Columns.Cast<DataGridViewColumn>().Where(oCol => oCol.Visible).Sum(oCol => oCol.Width);
            // Example: width 500 and visible columns summing to 350 give 147; a 17-pixel scrollbar
            // lowers this to 130, which is added to the column.
            avalaibleWidth = Size.Width - fixColumnsWidth - 3;

            if (VerticalScrollBar.Visible)
            {
                avalaibleWidth = avalaibleWidth - VerticalScrollBar.Width;
            }

            // If the content is already too wide, the column keeps its content width.
            if (avalaibleWidth > 0)
            {
                int colWidth = oVisibleColumns.Width + avalaibleWidth;

                // Switching to None lets the assigned width stay instead of being recalculated
                // from the cells.
                oVisibleColumns.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                oVisibleColumns.Width = colWidth;
            }
        }
    }
}
