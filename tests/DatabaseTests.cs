/*
 * Checks that mineraSqliteHelper.createDatabaseIfMissing builds a SQLite file whose column
 * defaults and types match what the program's own SQL reads back, and that a second call keeps the
 * file it finds. Each test instance gets its own path under a fresh GUID folder in the temp
 * directory, so tests share no rows, and Dispose deletes that folder. Scalar opens a new
 * connection for every statement, so each write is done before the next read.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using SmugmugUploader;
using Xunit;

// The start creates the database from the shipped schema; the SQL below is the program's own.
public class DatabaseTests : IDisposable
{
    private readonly string dbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "smugmugUploader.sqlite");

    /// <summary>
    /// Removes the GUID folder with everything in it, and skips the delete when nothing was ever
    /// created there.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(Path.GetDirectoryName(dbPath)))
            Directory.Delete(Path.GetDirectoryName(dbPath), true);
    }

    /// <summary>
    /// Serves both writes and reads: ExecuteScalar gives the first column of the first row, or null
    /// when there is none, as after an INSERT.
    /// </summary>
    private object Scalar(string sql)
    {
        using (SQLiteConnection con = new SQLiteConnection("data source=" + dbPath))
        using (SQLiteCommand command = new SQLiteCommand(sql, con))
        {
            con.Open();
            return command.ExecuteScalar();
        }
    }

    [Fact]
    public void StartCreatesTheDatabaseWithTheTypesThatTheCodeReadsBack()
    {
        mineraSqliteHelper.createDatabaseIfMissing(dbPath);

        Scalar("INSERT INTO folderAndAccountInfo (folderOrAccount, folderOrUserName,folderFullPath) VALUES ('folder','Trip','C:\\Trip')");
        // The insert leaves isPaused and uploadSubFolder out, so these values come from the
        // schema's defaults; ToUpper accepts either spelling of the text.
        Assert.Equal("FALSE", Scalar("select isPaused from folderAndAccountInfo where folderOrUserName='Trip' and folderFullPath='C:\\Trip'").ToString().ToUpper());
        Assert.Equal("FALSE", Scalar("select uploadSubFolder from folderAndAccountInfo where folderFullPath='C:\\Trip'").ToString().ToUpper());
        // Null means no row got a userAccountId, so the column has no default.
        Assert.Null(Scalar("select userAccountId from folderAndAccountInfo where userAccountId is not null"));

        // After setting isPaused to 1, the DataSet read must give TRUE, so the column's declared
        // type reads back as a boolean; "order by id desc" makes Rows[0] the newest row.
        Scalar("update folderAndAccountInfo set isPaused=1 where folderOrUserName='Trip' and folderFullPath='C:\\Trip'");
        DataSet ds = new DataSet();
        using (SQLiteConnection con = new SQLiteConnection("data source=" + dbPath))
            new SQLiteDataAdapter("select folderOrUserName,folderFullPath,isPaused,token,token_secret from folderAndAccountInfo where folderOrAccount='folder' order by id desc", con).Fill(ds);
        Assert.Equal("TRUE", ds.Tables[0].Rows[0]["isPaused"].ToString().ToUpper());

        Scalar("INSERT INTO userInfo (mac_id, platform,loginEmail) VALUES ('001122334455','Windows','user@example.com')");
        // userInfo_Ts is not inserted, so its default fills it and the provider must read it back
        // as a DateTime.
        Assert.IsType<DateTime>(Scalar("select userInfo_Ts from userInfo"));
    }

    [Fact]
    public void StartKeepsAnExistingDatabase()
    {
        mineraSqliteHelper.createDatabaseIfMissing(dbPath);
        Scalar("INSERT INTO userInfo (mac_id, platform,loginEmail) VALUES ('001122334455','Windows','user@example.com')");

        // Must not recreate the schema, or the row inserted above would be lost.
        mineraSqliteHelper.createDatabaseIfMissing(dbPath);

        Assert.Equal("user@example.com", Scalar("select loginEmail from userInfo"));
    }
}
