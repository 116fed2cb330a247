/*
 * Calls one operation of the chat server's SOAP service: a SOAP 1.1 envelope whose body is the
 * operation element with one child element per parameter, posted to http://host:port/. The answer
 * is the body's response element; a SOAP fault becomes a SoapFaultException with its faultstring.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace QUAREVIA.IM.Service.Login {
    public class SoapFaultException : Exception {
        public SoapFaultException(string message) : base(message) {
        }
    }

    public static class SoapClient {
        public static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Service = "urn:quarevia:im";

        /// <summary>
        /// parameters are name and value pairs: "UserName", name, "Password", password.
        /// </summary>
        public static XElement Call(string host, ushort port, string operation, params object[] parameters) {
            XElement request = new XElement(Service + operation);
            for (int i = 0; i + 1 < parameters.Length; i += 2)
                request.Add(new XElement(Service + (string)parameters[i], parameters[i + 1]));
            XDocument envelope = new XDocument(new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", request)));

            HttpWebRequest web = (HttpWebRequest)WebRequest.Create(new UriBuilder("http", host, port).Uri);
            web.Method = "POST";
            web.ContentType = "text/xml; charset=utf-8";
            web.Headers["SOAPAction"] = Service.NamespaceName + "/" + operation;
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString());
            using (Stream stream = web.GetRequestStream())
                stream.Write(body, 0, body.Length);

            string answer;
            try {
                using (WebResponse response = web.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    answer = reader.ReadToEnd();
            }
            catch (WebException ex) {
                if (ex.Response == null)
                    throw;
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                    answer = reader.ReadToEnd();
            }
            XElement result = XDocument.Parse(answer).Root.Element(Envelope + "Body").Elements().First();
            if (result.Name == Envelope + "Fault")
                throw new SoapFaultException((string)result.Element("faultstring"));
            return result;
        }
    }
}
