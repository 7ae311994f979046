/*
 * Starts the service program once for each test class through xUnit's class fixture, on a free
 * localhost port, and stops it when the class is done. Each test writes FenneTo.config into its
 * own copy of the example's output. It then runs the example under mono with its own home folder,
 * so isolated storage starts empty, and reads the error codes the example prints. Uploads is the
 * folder where the service stores each gunzipped upload.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MITETOR.NGPCollectInfoClient.Model.Providers;
using MITETOR.NGPCollectInfoClient.Model.Web;
using MITETOR.NGPCollectInfoCommons.Tools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The collect-info service stand-in, started on a free localhost port for the tests of a class.
    /// </summary>
    public sealed class ServiceStandIn : IDisposable
    {
        /// <summary>
        /// Chosen before start and passed to the service, which listens only on that port.
        /// </summary>
        internal readonly int Port = FreePort();
        internal readonly string Uploads = Programs.NewFolder();
        readonly Process process;

        public ServiceStandIn()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Format("\"{0}\" \"{1}\" {2}",
                Path.Combine(Programs.Output("stubs/NGPCollectInfoService", "net10.0"), "NGPCollectInfoService.dll"), Uploads, Port));
            start.UseShellExecute = false;
            // Output is redirected and read with an empty handler so the service's log lines are
            // drained and a full pipe cannot stall it.
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.OutputDataReceived += delegate { };
            process.BeginOutputReadLine();
            // Tries to connect every 100 ms until the service accepts. After 301 failed attempts,
            // about 30 seconds, or once the process has exited, the socket error is rethrown.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    new TcpClient("localhost", Port).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (attempt == 300 || process.HasExited) throw;
                    Thread.Sleep(100);
                }
            }
        }

        internal static int FreePort()
        {
            // Port 0 lets the system pick an unused port; it is read and then released for the
            // service to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    /// <summary>
    /// The example does the page script's part against a copy of the component
    /// with this test's own FenneTo.config and its own isolated storage (HOME).
    /// </summary>
    public class NGPCollectInfoTests : IClassFixture<ServiceStandIn>
    {
        /// <summary>
        /// Passes validation, so a send of it succeeds unless the request rate check refuses it.
        /// </summary>
        const string ValidXml = "<CollectedInfo><Os>Linux</Os></CollectedInfo>";

        readonly ServiceStandIn service;
        readonly string home = Programs.NewFolder();
        readonly string component = Programs.CopyOfOutput("MITETOR/example/NGPCollectInfoExample", "net48");

        public NGPCollectInfoTests(ServiceStandIn service)
        {
            this.service = service;
            // The default for each test is HTTPS, the fixture's port and the rate check on; some
            // tests reconfigure before sending.
            Configure("https", service.Port, false);
        }

        void Configure(string serviceScheme, int port, bool requestRateValidatorDisabled)
        {
            // DefaultSchemaURI always stays HTTPS on the given port, even when ServiceURL uses
            // another scheme, and the flag is written as "true" or "false".
            File.WriteAllText(Path.Combine(component, "FenneTo.config"), string.Format(
                "<ArrayOfKeyValuePair>" +
                "<KeyValuePair><Key>ServiceURL</Key><Value>{0}://localhost:{1}/NGPCollectInfoService.asmx</Value></KeyValuePair>" +
                "<KeyValuePair><Key>DefaultSchemaURI</Key><Value>https://localhost:{1}/NGP/1.0/schema</Value></KeyValuePair>" +
                "<KeyValuePair><Key>RequestRateValidatorDisabled</Key><Value>{2}</Value></KeyValuePair>" +
                "</ArrayOfKeyValuePair>", serviceScheme, port, requestRateValidatorDisabled.ToString().ToLower()));
        }

        /// <summary>Sends each XML in one run of the example; returns the error codes, then LastTimeSent.</summary>
        string[] Send(params string[] xmls)
        {
            // Files are named 0.xml, 1.xml and so on in home, in the order given.
            string[] files = xmls.Select((xml, index) => Path.Combine(home, index + ".xml")).ToArray();
            for (int index = 0; index < xmls.Length; index++)
            {
                File.WriteAllText(files[index], xmls[index]);
            }
            // All files go to one run, so the rate check and LastTimeSent carry from one send to
            // the next.
            string[] lines = Programs.Run("mono", home, new[] { Path.Combine(component, "NGPCollectInfoExample.exe") }.Concat(files).ToArray())
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // One line per file plus the final LastTimeSent line.
            Assert.Equal(xmls.Length + 1, lines.Length);
            // Takes the second space-separated field: for "…/0.xml: NoError …" that is NoError,
            // and for the last line it is the time. Trim drops a trailing '\r'.
            return lines.Select(line => line.Split(' ')[1].Trim()).ToArray();
        }

        [Fact]
        public void SendUploadsTheXml()
        {
            string xml = "<CollectedInfo><Id>" + Guid.NewGuid() + "</Id></CollectedInfo>";

            Assert.Equal("NoError", Send(xml)[0]);

            // The service stores the decompressed text, so the exact XML must be among the stored
            // files.
            Assert.Contains(xml, Directory.GetFiles(service.Uploads).Select(File.ReadAllText));
        }

        [Fact]
        public void LastTimeSentIsReadBackByANewProcess()
        {
            string lastTimeSent = Send(ValidXml)[1];

            Assert.NotEqual(DateTime.MinValue.ToString("s"), lastTimeSent);
            // A run with no files prints only LastTimeSent, which must come back from what the
            // earlier process saved.
            Assert.Equal(lastTimeSent, Send()[0]);
        }

        [Fact]
        public void RefusalsComeBackAsErrorCodes()
        {
            string tooLarge = "<CollectedInfo>" + new string('a', 1048576) + "</CollectedInfo>";

            // Empty text and a wrong root element fail validation, and the oversized body is
            // refused for size. These refusals do not count as requests, so the first ValidXml
            // succeeds, and the second, sent right after, breaks the rate rule.
            Assert.Equal(new[] { "InvalidXml", "InvalidXml", "FileSizeExceeded", "NoError", "RequestRateExceeded" },
                Send("", "<Other/>", tooLarge, ValidXml, ValidXml).Take(5));
        }

        [Fact]
        public void ASchemaProviderWithoutACacheDownloadsTheSchema()
        {
            string uri = "https://localhost:" + service.Port + "/NGP/1.0/schema";

            // With no cache, only a download through the proxy can supply the schema.
            Assert.NotEmpty(new SchemaProvider(new CollectInfoServiceProxy(null, null, null, null, uri), null, new SchemaConverter(), uri).DefaultSchema.Items);
        }

        [Fact]
        public void TheRequestRateCheckCanBeDisabled()
        {
            Configure("https", service.Port, true);

            Assert.Equal(new[] { "NoError", "NoError" }, Send(ValidXml, ValidXml).Take(2));
        }

        [Fact]
        public void AServiceUrlThatIsNotHttpsIsRefused()
        {
            Configure("http", service.Port, false);

            // An http ServiceURL is refused before any request is made.
            Assert.Equal("SecureConnectionRequired", Send(ValidXml)[0]);
        }

        [Fact]
        public void AServiceThatIsNotReachableIsReported()
        {
            // Nothing listens on a newly freed port and the home folder holds no cached schema, so
            // the failure shows up as a missing schema.
            Configure("https", ServiceStandIn.FreePort(), false);

            Assert.Equal("XmlSchemaMissing", Send(ValidXml)[0]);
        }
    }
}
