/*
 * Stand-in for the program maker's own servers, which can't be had: its account API
 * (json_api.php) and its update folder. It listens on 127.0.0.1 at the port given as the first
 * argument and answers one HTTP request a connection.
 * - POST .../json_api.php takes the uploader's form (key, op, ml, tb, data, wh, mineraVersion) and
 *   runs it on a SQLite database of its own, vendorServer.sqlite beside this program, created
 *   from schema.sql when missing: select runs SELECT <data's keys> FROM tb WHERE <wh's pairs>,
 *   register and insert insert data's pairs, update sets data's pairs on the rows that match wh.
 *   It answers {"status":"success","data":...} as the uploader reads it, or {"status":"error",...}.
 *   It writes nothing to services_payments, so every user is on the free plan.
 * - GET .../SmugmugUploader_new_version.txt answers the version given as the second argument.
 * Any other request answers 404.
 */
using System;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VendorServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: VendorServer.exe PORT NEWEST_VERSION");
                return;
            }
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string dbPath = Path.Combine(folder, "vendorServer.sqlite");
            bool isNew = !File.Exists(dbPath);
            using (SQLiteConnection con = new SQLiteConnection("data source=" + dbPath))
            {
                con.Open();
                if (isNew)
                    new SQLiteCommand(File.ReadAllText(Path.Combine(folder, "schema.sql")), con).ExecuteNonQuery();

                TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
                listener.Start();
                Console.WriteLine("Listening on " + listener.LocalEndpoint);
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string[] request = reader.ReadLine().Split(' ');
                        int length = 0;
                        for (string header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                        {
                            if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                                length = int.Parse(header.Substring("Content-Length:".Length).Trim());
                            else if (header.Equals("Expect: 100-continue", StringComparison.OrdinalIgnoreCase))
                                Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                        }
                        // The form is URL-encoded, so its characters are its bytes.
                        char[] body = new char[length];
                        reader.ReadBlock(body, 0, length);

                        string status = "200 OK", answer = "";
                        if (request[0] == "POST" && request[1].EndsWith("/json_api.php"))
                            answer = Api(con, HttpUtility.ParseQueryString(new string(body)));
                        else if (request[0] == "GET" && request[1].EndsWith("/SmugmugUploader_new_version.txt"))
                            answer = args[1];
                        else
                            status = "404 Not Found";
                        Console.WriteLine(request[0] + " " + request[1] + " " + new string(body) + "\n  -> " + status + " " + answer);

                        byte[] bytes = Encoding.UTF8.GetBytes(answer);
                        Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
                        Write(stream, bytes);
                    }
                }
            }
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Api(SQLiteConnection con, NameValueCollection form)
        {
            try
            {
                string table = form["tb"], op = form["op"];
                JObject data = JObject.Parse(form["data"]), where = JObject.Parse(form["wh"]);
                if (op != "select" && table == "services_payments")
                    throw new InvalidOperationException("services_payments is not written here");

                using (SQLiteCommand command = new SQLiteCommand(con))
                {
                    string filter = where.Count == 0 ? "" : " WHERE " + string.Join(" AND ", where.Properties().Select(pair => "`" + pair.Name + "` = " + Bind(command, pair.Value)));
                    string[] names = data.Properties().Select(pair => pair.Name).ToArray();
                    if (op == "select")
                    {
                        command.CommandText = "SELECT " + string.Join(", ", names) + " FROM `" + table + "`" + filter;
                        JArray rows = new JArray();
                        using (SQLiteDataReader reader = command.ExecuteReader())
                            while (reader.Read())
                            {
                                JObject row = new JObject();
                                for (int i = 0; i < reader.FieldCount; i++)
                                    row[reader.GetName(i)] = new JValue(reader.GetValue(i));
                                rows.Add(row);
                            }
                        return Answer("success", rows);
                    }
                    if (op == "register" || op == "insert")
                        command.CommandText = "INSERT INTO `" + table + "` (`" + string.Join("`, `", names) + "`) VALUES (" + string.Join(", ", data.Properties().Select(pair => Bind(command, pair.Value))) + ")";
                    else if (op == "update")
                        command.CommandText = "UPDATE `" + table + "` SET " + string.Join(", ", data.Properties().Select(pair => "`" + pair.Name + "` = " + Bind(command, pair.Value))) + filter;
                    else
                        throw new InvalidOperationException("unknown op " + op);
                    return Answer("success", command.ExecuteNonQuery());
                }
            }
            catch (Exception ex)
            {
                return Answer("error", ex.Message);
            }
        }

        private static string Bind(SQLiteCommand command, JToken value)
        {
            string name = "@p" + command.Parameters.Count;
            command.Parameters.AddWithValue(name, ((JValue)value).Value);
            return name;
        }

        private static string Answer(string status, JToken data)
        {
            return new JObject { { "status", status }, { "data", data } }.ToString(Formatting.None);
        }
    }
}
