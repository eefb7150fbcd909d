/*
 * Holds two xUnit tests. The first checks that mDT2List converts an in-memory table's values to
 * PCOUNT property types and leaves DBNull fields unset. The second starts a Python script that
 * listens on port 1433 and stores data in a SQLite file under a fresh temp folder. It then fills
 * the window's grid with three rows, clicks Save, and checks the title, the script's output and
 * the error log.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MelreVo;
using MelreVo.ENTITIES;
using MelreVo.LIB;
using Xunit;

public class MelreVoTests
{
    [Fact]
    public void mDT2List_converts_types_and_leaves_DBNull_unset()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("REC_NO", typeof(string));
        dt.Columns.Add("MAC_CODE", typeof(string));
        dt.Columns.Add("LAMP_G", typeof(long));
        dt.Columns.Add("CYCLE_TIME", typeof(TimeSpan));
        // REC_NO goes in as the string "7" and LAMP_G as DBNull, so the checks below cover both
        // conversion and the unset default 0.
        dt.Rows.Add("7", "M1", DBNull.Value, TimeSpan.FromSeconds(3));

        PCOUNT item = DbMsSQL.mDT2List<PCOUNT>(dt).Single();

        Assert.Equal(7, item.REC_NO);
        Assert.Equal("M1", item.MAC_CODE);
        Assert.Equal(0, item.LAMP_G);
        Assert.Equal(TimeSpan.FromSeconds(3), item.CYCLE_TIME);
    }

    [Fact]
    public void Save_stores_rows_through_SP_COUNT_and_logs_a_refused_row()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        // The script path is resolved five folders up from the test output folder.
        string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/mssql.py");
        ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + stub + "\" 1433 \"" + Path.Combine(dir, "POP_DB.sqlite3") + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        using (Process server = Process.Start(start))
        {
            try
            {
                // ReadLine blocks until the script prints its first line, so the window connects
                // only after that.
                Assert.StartsWith("SQL Server stand-in", server.StandardOutput.ReadLine());
                // Set before the window exists so any logged error lands in the temp folder.
                saveAsFile.filePath = Path.Combine(dir, "POPLog");
                using (DXMainWindow window = new DXMainWindow())
                {
                    window.grdCount.Rows.Add(1, "127.0.0.1", null, "M1", 1, 0, 0, TimeSpan.FromSeconds(12), 5, 50, 0);
                    window.grdCount.Rows.Add(2, "127.0.0.1", null, "M2", 1, 0, 0, TimeSpan.FromSeconds(12), 3, 53, 0);
                    // The fourth value is null here, where the other rows have M1 and M2, and this
                    // is the row the log check below expects to be refused.
                    window.grdCount.Rows.Add(3, "127.0.0.1", null, null, 1, 0, 0, TimeSpan.FromSeconds(12), 1, 54, 0);
                    window.Show();
                    window.btnSave.PerformClick();

                    // Two rows count as saved out of three rows sent.
                    Assert.EndsWith("2 / 3", window.Text);
                }
                // The script prints one SP_COUNT line per accepted call, once for each of the two
                // rows.
                Assert.StartsWith("SP_COUNT", server.StandardOutput.ReadLine());
                Assert.StartsWith("SP_COUNT", server.StandardOutput.ReadLine());
                string log = File.ReadAllText(Directory.GetFiles(dir, "POPLog*").Single(f => f.EndsWith(".txt")));
                Assert.Contains("프로시져 SET ERROR: Exception :Procedure or function 'SP_COUNT' expects parameter '@MAC_CODE'", log);
            }
            finally
            {
                // Killed in finally so the script does not keep running after a failed assertion.
                server.Kill();
            }
        }
    }
}
