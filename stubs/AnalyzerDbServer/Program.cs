// Stand-in for the zenon Analyzer database server (SQL Server), used here because SQL Server can't be had.
// The wizards reach it through System.Data.SqlClient exactly as they would reach SQL Server:
//   mono AnalyzerDbServer.exe serve --data DIR --user USER --password PASS --instance ZA3=14330 [--instance ZA2=14331 ...]
//     listens on TCP 127.0.0.1:PORT for each instance, answers the SQL Server Browser's requests (SSRP) on
//     UDP 127.0.0.1:1434 for all of them, prints "ready" when listening, runs until killed.
//     The catalogs of instance X are SQLite files DIR/X/<catalog>.db.
//   mono AnalyzerDbServer.exe create --data DIR --instance ZA3 --catalog ZA_DATA --version 4
//     creates (or replaces) an empty catalog from schema.sql holding that database version
//     (4: Analyzer 3.00, 3: 2.20, 2: 2.10); works while a server runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AnalyzerDbServer
{
    internal sealed class ServerOptions
    {
        public string DataDir, User, Password;
        public readonly Dictionary<string, int> Instances = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    }

    internal static class Program
    {
        private const string Usage =
            "usage: AnalyzerDbServer.exe serve --data DIR --user USER --password PASS --instance NAME=PORT [--instance NAME=PORT ...]\n" +
            "       AnalyzerDbServer.exe create --data DIR --instance NAME --catalog CATALOG --version N";

        private static int Main(string[] args)
        {
            try
            {
                if (args.Length > 0 && args[0] == "serve") return Serve(Options(args));
                if (args.Length > 0 && args[0] == "create") return Create(Options(args));
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        private static Dictionary<string, List<string>> Options(string[] args)
        {
            var options = new Dictionary<string, List<string>>();
            for (int i = 1; i < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--") || i + 1 >= args.Length)
                    throw new ArgumentException("bad argument: " + args[i]);
                var key = args[i].Substring(2);
                if (!options.ContainsKey(key)) options[key] = new List<string>();
                options[key].Add(args[i + 1]);
            }
            return options;
        }

        private static string One(Dictionary<string, List<string>> options, string key)
        {
            List<string> values;
            if (!options.TryGetValue(key, out values)) throw new ArgumentException("missing --" + key);
            return values[0];
        }

        private static int Create(Dictionary<string, List<string>> o)
        {
            var version = int.Parse(One(o, "version"), CultureInfo.InvariantCulture);
            var path = Catalogs.Create(One(o, "data"), One(o, "instance"), One(o, "catalog"), version);
            Console.WriteLine("created " + path + " (database version " + version + ")");
            return 0;
        }

        private static int Serve(Dictionary<string, List<string>> o)
        {
            var options = new ServerOptions { DataDir = One(o, "data"), User = One(o, "user"), Password = One(o, "password") };
            if (!o.ContainsKey("instance")) throw new ArgumentException("missing --instance");
            foreach (var spec in o["instance"])
            {
                var parts = spec.Split('=');
                if (parts.Length != 2) throw new ArgumentException("--instance wants NAME=PORT: " + spec);
                options.Instances[parts[0]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
            }

            foreach (var instance in options.Instances)
            {
                // Each instance listens only on the loopback address, so only connections from
                // this machine reach it; SQL Server listens on the addresses its network
                // configuration names.
                var listener = new TcpListener(IPAddress.Loopback, instance.Value);
                try { listener.Start(); }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("AnalyzerDbServer: cannot listen on 127.0.0.1:" + instance.Value + ": " + e.Message);
                    return 1;
                }
                var name = instance.Key;
                StartThread(() => Accept(listener, options, name));
            }
            StartBrowser(options);

            Console.WriteLine("ready");
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void StartThread(ThreadStart body)
        {
            new Thread(body) { IsBackground = true }.Start();
        }

        private static void Accept(TcpListener listener, ServerOptions options, string instance)
        {
            while (true)
            {
                var socket = listener.AcceptSocket();
                socket.NoDelay = true;
                var session = new TdsSession(socket, options, instance);
                StartThread(session.Run);
            }
        }

        // ---------------------------------------------------------------- SQL Server Browser (SSRP, MC-SQLR)

        private static void StartBrowser(ServerOptions options)
        {
            UdpClient udp;
            try
            {
                udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("AnalyzerDbServer: UDP 127.0.0.1:1434 is taken (" + e.Message +
                                        "): no SQL Server Browser answers; clients must name the port (localhost,PORT).");
                return;
            }
            StartThread(() =>
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request;
                    try { request = udp.Receive(ref from); }
                    catch (SocketException) { continue; }
                    var answer = BrowserAnswer(request, options);
                    if (answer != null) udp.Send(answer, answer.Length, from);
                }
            });
        }

        private static byte[] BrowserAnswer(byte[] request, ServerOptions options)
        {
            if (request.Length == 0) return null;
            IEnumerable<KeyValuePair<string, int>> instances;
            switch (request[0])
            {
                case 0x02: // CLNT_BCAST_EX
                case 0x03: // CLNT_UCAST_EX
                    instances = options.Instances;
                    break;
                case 0x04: // CLNT_UCAST_INST: the instance name, NUL-terminated
                {
                    var name = Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0');
                    instances = options.Instances.Where(i => string.Equals(i.Key, name, StringComparison.OrdinalIgnoreCase));
                    break;
                }
                // Dedicated-admin-connection requests (0x0F) fall here and get no answer, unlike
                // SQL Server Browser, which answers them with the DAC port.
                default:
                    return null;
            }
            // Every entry gives the fixed version 15.0.2000.5 and only a tcp port, whereas SQL
            // Server Browser reports each instance's own version and the protocols it has enabled.
            var text = string.Concat(instances.Select(i =>
                "ServerName;" + Environment.MachineName + ";InstanceName;" + i.Key + ";IsClustered;No;Version;15.0.2000.5;tcp;" + i.Value + ";;"));
            if (text.Length == 0) return null; // an unknown instance gets no answer, as from SQL Server Browser
            var data = Encoding.ASCII.GetBytes(text);
            var answer = new byte[data.Length + 3];
            answer[0] = 0x05; // SVR_RESP
            answer[1] = (byte)data.Length;
            answer[2] = (byte)(data.Length >> 8);
            Array.Copy(data, 0, answer, 3, data.Length);
            return answer;
        }
    }
}
