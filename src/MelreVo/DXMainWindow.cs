/*
 * Builds a form whose grid gets one column per PCOUNT property, typed by that property, plus a
 * button that saves the grid. On click, the grid rows are copied into a DataTable, turned into
 * PCOUNT objects by DbMsSQL.mDT2List, and each object is passed to DXProc.Set with eSP.SP_COUNT.
 * The title then shows the sum of the values Set returned over the row count. The constructor sets
 * the connection string, so it is in place before any save.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using MelreVo.ENTITIES;
using MelreVo.LIB;

namespace MelreVo
{
    /// <summary>
    /// 카운트를 입력 받아 SP_COUNT로 저장하는 메인 화면
    /// </summary>
    public class DXMainWindow : Form
    {
        public static saveAsFile lp_errorlog = new saveAsFile();

        public DataGridView grdCount = new DataGridView();
        public Button btnSave = new Button();

        public DXMainWindow()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // Connection values are read from the application settings each time a window is
            // built.
            DbMsSQL.setConString(settings.Password, settings.UserID, settings.Database, settings.IP);

            // 그리드는 바인딩하지 않음: Mono의 DataGridView는 바인딩된 목록에 행을 추가하면 예외가 남
            foreach (PropertyInfo pi in typeof(PCOUNT).GetProperties())
                grdCount.Columns[grdCount.Columns.Add(pi.Name, pi.Name)].ValueType = pi.PropertyType;
            grdCount.Dock = DockStyle.Fill;

            btnSave.Text = "저장";
            btnSave.Dock = DockStyle.Bottom;
            btnSave.Click += btnSave_Click;

            Controls.Add(grdCount);
            Controls.Add(btnSave);
            Text = "MelreVo";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            foreach (DataGridViewColumn col in grdCount.Columns)
                dt.Columns.Add(col.Name, col.ValueType);
            foreach (DataGridViewRow row in grdCount.Rows)
            {
                // The grid's empty entry row is skipped so it does not become a record; with three
                // typed rows, dt.Rows.Count is 3, not 4.
                if (row.IsNewRow) continue;
                DataRow dr = dt.Rows.Add();
                // Empty cells are stored as DBNull.Value, since a DataRow does not take null.
                foreach (DataGridViewCell cell in row.Cells)
                    dr[cell.ColumnIndex] = cell.Value ?? DBNull.Value;
            }

            int saved = 0;
            foreach (PCOUNT item in DbMsSQL.mDT2List<PCOUNT>(dt))
                saved += DXProc.Set(eSP.SP_COUNT, item);

            // For example, three rows where Set returns 1, 1 and 0 give "MelreVo - 저장 2 / 3".
            Text = "MelreVo - 저장 " + saved + " / " + dt.Rows.Count;
        }
    }
}
