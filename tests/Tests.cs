/*
 * Tests Common.GetPage against a local TCP server that replies with a fixed response and records
 * each raw request, then checks the returned text, the request headers, the retry count and the
 * Source property. A further test checks that MyGroupCollection keeps an item after another is
 * removed.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace RegexTester.Tests
{
    public class Tests
    {
        // Answers each request on 127.0.0.1 with the given status line, headers and body, and keeps
        // the text of each request.
        static string Serve(string head, byte[] body, List<string> requests)
        {
            // Port 0 lets the system choose a free port, which the returned URL reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    using var client = listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    var buffer = new byte[4096];
                    // Reads until the blank line that ends the headers; any request body is not
                    // read.
                    var text = "";
                    while (!text.Contains("\r\n\r\n")) text += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer));
                    requests.Add(text);
                    // Content-Length and Connection: close are added to every reply, so the head
                    // passed in holds only the status line and any extra headers.
                    stream.Write(Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
            });
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }

        [Fact]
        public void GetPageReturnsPageAndCookies()
        {
            var requests = new List<string>();
            var url = Serve("HTTP/1.1 200 OK\r\nSet-Cookie: b=2", new byte[] { (byte)'c', (byte)'a', (byte)'f', 0xE9 }, requests);
            var cookies = new CookieCollection { new Cookie("a", "1", "/", "127.0.0.1") };
            var common = new Common();

            var text = common.GetPage(url, cookies);

            string nl = System.Environment.NewLine;
            // Expects the body, where byte 0xE9 comes back as é, then 48 asterisks, then each
            // cookie as name=value on its own line: the sent a=1 and the server's b=2.
            Assert.Equal("caf\u00e9" + new string('*', 48) + nl + "a=1" + nl + "b=2" + nl, text);
            Assert.Contains("Cookie: a=1", requests[0]);
            Assert.Equal("caf\u00e9", common.Source[0]);
            Assert.Equal(2, ((CookieCollection)common.Source[1]).Count);
        }

        [Fact]
        public void GetPageRetriesThreeTimesThenReturnsTheError()
        {
            var requests = new List<string>();
            var url = Serve("HTTP/1.1 500 Internal Server Error", new byte[0], requests);

            var text = new Common().GetPage(url, null);

            Assert.Contains("(500)", text);
            // One first request plus three retries gives four.
            Assert.Equal(4, requests.Count);
        }

        [Fact]
        public void GetPageWithEmptyUrlMakesNoRequest()
        {
            var common = new Common();
            Assert.Equal("", common.GetPage("", null));
            Assert.Null(common.Source);
        }

        [Fact]
        public void MyGroupCollectionKeepsWhatIsNotRemoved()
        {
            MyGroup first = new MyGroup(), second = new MyGroup();
            var groups = new MyGroupCollection();
            groups.Add(first);
            groups.Add(second);
            groups.Remove(first);
            Assert.Same(second, Assert.Single(groups));
        }
    }
}
