/*
 * Runs SQL against the local SQLite database behind a lock on the mineraSqliteHelper type object,
 * so within the process only one statement executes at a time. The three query methods all take
 * their connection from GlobalConstFile.conForInsert. insertDeleteUpdateQuery and readerQuery
 * build a new connection from it for each call and dispose it, while scalarQuery executes on the
 * shared object itself and leaves it open. createDatabaseIfMissing builds a new database file from
 * an embedded schema script. The query methods pass exceptions on to their caller.
 */
using System;
using System.Windows.Controls;
using System.Data.SQLite;
using System.Data;
using System.IO;
using System.Security.Cryptography;

namespace SmugmugUploader
{
    public static class mineraSqliteHelper
    {
        private static string mineraAppDataFolderFileNameDb()
        {
            return @"D:\organizer_sqlite\Organizer.sqlite";
        }

        private static string ProgramFilesx86()
        {
            lock (typeof(mineraSqliteHelper))
            {
                string path = "";
                if (8 == IntPtr.Size || !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
                {
                    path = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }

                path = System.Environment.GetEnvironmentVariable("ProgramFiles");
                DirectoryInfo di = new DirectoryInfo(System.Environment.GetEnvironmentVariable("ProgramFiles"));
                path = di.FullName + "\\DravoTia\\dravotiaDb.sqlite";
                return path;
            }
        }

        private static string conStr = mineraAppDataFolderFileNameDb();

        /// <summary>
        /// Creates the database at dbPath, and its folder, from the schema built into the program
        /// (smugmugUploader.sql) when the file is missing, as on the first start.
        /// </summary>
        public static void createDatabaseIfMissing(string dbPath)
        {
            // An existing file is kept as it is, even one left behind by a schema script that
            // failed partway.
            if (File.Exists(dbPath)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(dbPath));
            // Reads the schema from the embedded resource named smugmugUploader.sql. If that
            // resource is absent, the null stream makes the StreamReader constructor throw before
            // any database file is opened.
            using (StreamReader schema = new StreamReader(typeof(mineraSqliteHelper).Assembly.GetManifestResourceStream("smugmugUploader.sql")))
            using (SQLiteConnection con = new SQLiteConnection("data source=" + dbPath))
            {
                // Opening a connection to a missing file creates it empty; the whole script then
                // runs as one command text.
                con.Open();
                using (SQLiteCommand command = new SQLiteCommand(schema.ReadToEnd(), con))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a statement that returns no rows and returns the affected-row count, for example 1
        /// for a single-row insert.
        /// </summary>
        public static int insertDeleteUpdateQuery(string query)
        {
            lock (typeof(mineraSqliteHelper))
            {
                try
                {
                    int res = 0;
                    // A fresh connection built from the shared one and disposed at the end of the
                    // block, so the shared object's open state is untouched.
                    using (SQLiteConnection conForInsert = new SQLiteConnection(GlobalConstFile.conForInsert))
                    {
                        SQLiteCommand command = new SQLiteCommand(conForInsert);
                        if (conForInsert.State == ConnectionState.Closed) conForInsert.Open();
                        command.CommandText = query;
                        res = command.ExecuteNonQuery();
                    }
                    return res;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Fills a DataSet and returns its first table. A statement that produces no result set
        /// leaves the DataSet without tables, so indexing it throws. Errors are printed to the
        /// console and then rethrown.
        /// </summary>
        public static DataTable readerQuery(string query)
        {
            lock (typeof(mineraSqliteHelper))
            {
                DataSet ds = new DataSet();
                try
                {
                    using (SQLiteConnection conReader = new SQLiteConnection(GlobalConstFile.conForInsert))
                    {
                        if (conReader.State == ConnectionState.Closed) conReader.Open();
                        using (SQLiteDataAdapter adpt = new SQLiteDataAdapter(query, conReader))
                            adpt.Fill(ds);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                    throw;
                }
                return ds.Tables[0];
            }
        }

        //return just one object
        public static object scalarQuery(string query)
        {
            // ExecuteScalar returns the first column of the first row, or null when the query
            // yields no row. MAC_AddressExistOrNot and checkFolderOrAccountExist treat that null
            // as "not found".
            lock (typeof(mineraSqliteHelper))
            {
                try
                {
                    object res = null;
                    SQLiteCommand command = new SQLiteCommand(GlobalConstFile.conForInsert);
                    // The shared connection is opened on first use and stays open across calls.
                    if (GlobalConstFile.conForInsert.State == ConnectionState.Closed) GlobalConstFile.conForInsert.Open();
                    command.CommandText = query;
                    res = command.ExecuteScalar();
                    return res;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }



    }
}
