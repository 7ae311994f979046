// Stand-in for the collect-info web service that NGPCollectInfoClient calls, which can't be had here.
// HTTPS on localhost, with the certificate that make-cert.sh writes beside this file.
// GET /NGP/1.0/schema returns CollectedInfo.xsd; a POST of the SOAP 1.1 UploadCollectedInfo request
// is decoded, gunzipped and stored, one file per upload, in the folder named at start.
// Usage: NGPCollectInfoService <uploadFolder> [port]   (port 51049 unless told another)
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;

string uploadFolder = Directory.CreateDirectory(args.Length > 0 ? args[0] : "uploads").FullName;
int port = args.Length > 1 ? int.Parse(args[1]) : 51049;
string here = AppContext.BaseDirectory;
XNamespace ngp = "http://collectinfo.example/ngp/1.0/";
XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";

var certificate = X509Certificate2.CreateFromPemFile(Path.Combine(here, "cert.pem"), Path.Combine(here, "key.pem"));
var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ListenLocalhost(port, listen => listen.UseHttps(certificate)));
var app = builder.Build();

app.MapGet("/NGP/1.0/schema", () => Results.File(Path.Combine(here, "CollectedInfo.xsd"), "text/xml"));

app.MapPost("/NGPCollectInfoService.asmx", async (HttpRequest request) =>
{
    try
    {
        XDocument envelope = await XDocument.LoadAsync(request.Body, LoadOptions.None, CancellationToken.None);
        XElement call = envelope.Descendants(ngp + "UploadCollectedInfo").Single();
        byte[] compressed = Convert.FromBase64String((string?)call.Element(ngp + "collectedInfo") ?? "");
        string file = Path.Combine(uploadFolder, $"{DateTime.UtcNow:yyyyMMddHHmmssfffffff}.xml");
        using (var gzip = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
        using (FileStream output = File.Create(file))
        {
            gzip.CopyTo(output);
        }
        Console.WriteLine($"Stored {file} from {(string?)call.Element(ngp + "clientId")}");
        var response = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
            new XElement(soap + "Body", new XElement(ngp + "UploadCollectedInfoResponse"))));
        return Results.Text(response.ToString(), "text/xml; charset=utf-8");
    }
    catch (Exception ex) when (ex is XmlException or InvalidOperationException or FormatException or InvalidDataException)
    {
        return Results.BadRequest(ex.Message);
    }
});

app.Run();
