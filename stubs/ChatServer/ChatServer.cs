/*
 * Stand-in for the chat server and its SOAP sign-in service, which this project does not have.
 * It listens on this machine only, signs in the users of the plain list it is given (a line a
 * user: name, password and, optionally, comma-separated contacts), and delivers and keeps what
 * they send: messages and files, printed as they arrive. Operations, all SOAP 1.1 in the
 * urn:quarevia:im namespace: Login, Logout, GetBuddies, Send, SendFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ChatServerStandIn
{
    public class ChatServer
    {
        private static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "urn:quarevia:im";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string[]> _users = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private Thread _thread;

        /// <summary>
        /// Every message and file delivered, as "from -> to: text" or "from -> to: file name (n bytes)".
        /// </summary>
        public readonly List<string> Delivered = new List<string>();

        public ChatServer(int port, IEnumerable<string> userLines)
        {
            foreach (string line in userLines)
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 2)
                {
                    _users[fields[0]] = fields;
                }
            }
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(serve) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                XElement answer;
                int status = 200;
                try
                {
                    XElement request;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        request = XDocument.Parse(reader.ReadToEnd()).Root.Element(Envelope + "Body").Elements().First();
                    }
                    lock (_users)
                    {
                        answer = new XElement(Service + (request.Name.LocalName + "Response"), handle(request));
                    }
                }
                catch (Exception ex)
                {
                    status = 500;
                    answer = new XElement(Envelope + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
                }
                byte[] body = Encoding.UTF8.GetBytes(new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", answer)).ToString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private object[] handle(XElement request)
        {
            Func<string, string> value = name => (string)request.Element(Service + name) ?? string.Empty;
            string operation = request.Name.LocalName;
            if (operation == "Login")
            {
                string[] user;
                if (!_users.TryGetValue(value("UserName"), out user) || user[1] != value("Password"))
                {
                    Console.WriteLine("Login refused: {0}", value("UserName"));
                    throw new InvalidOperationException("Invalid user name or password.");
                }
                string session = Guid.NewGuid().ToString("N");
                _sessions[session] = user[0];
                Console.WriteLine("Login: {0}/{1}", user[0], value("Resource"));
                return new object[] { new XElement(Service + "Session", session) };
            }

            string from;
            if (!_sessions.TryGetValue(value("Session"), out from))
            {
                throw new InvalidOperationException("Not signed in.");
            }
            switch (operation)
            {
                case "Logout":
                    _sessions.Remove(value("Session"));
                    Console.WriteLine("Logout: {0}", from);
                    return new object[0];
                case "GetBuddies":
                    string[] buddies = _users[from].Length > 2 ? _users[from][2].Split(',') : new string[0];
                    return buddies.Select(b => (object)new XElement(Service + "Buddy", b)).ToArray();
                case "Send":
                    return deliver(string.Format("{0} -> {1}: {2}", from, value("To"), value("Text")));
                case "SendFile":
                    byte[] content = Convert.FromBase64String(value("Content"));
                    return deliver(string.Format("{0} -> {1}: file {2} ({3} bytes)", from, value("To"), value("FileName"), content.Length));
                default:
                    throw new InvalidOperationException("Unknown operation " + operation + ".");
            }
        }

        private object[] deliver(string item)
        {
            Delivered.Add(item);
            Console.WriteLine(item);
            return new object[] { new XElement(Service + "Kept", Delivered.Count) };
        }
    }

    public static class Program
    {
        /// <summary>
        /// ChatServer.exe PORT USERS-FILE: serves until the process is ended.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ChatServer.exe PORT USERS-FILE");
                return 2;
            }
            var server = new ChatServer(int.Parse(args[0]), File.ReadAllLines(args[1]));
            server.Start();
            Console.WriteLine("Chat server stand-in listening on 127.0.0.1:{0}", args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
