/*
 * Exercises the client component's classes in process, with no service running: gzip encoding, the
 * request rate check, the property cache file and the schema cache. Each test builds its own
 * objects; only the schema test shares state, through the user's isolated storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using MITETOR.NGPCollectInfoClient.Model.Cache;
using MITETOR.NGPCollectInfoClient.Model.Data;
using MITETOR.NGPCollectInfoClient.Model.Providers;
using MITETOR.NGPCollectInfoClient.Model.Validators;
using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.IO;
using MITETOR.NGPCollectInfoCommons.Tools;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules that sending rests on, through the component's own classes.
    /// </summary>
    public class NGPCollectInfoRulesTests
    {
        [Fact]
        public void GZipEncoderRoundTrips()
        {
            // A thousand copies of text with a non-ASCII character, so the round trip also covers
            // multi-byte UTF-8.
            byte[] info = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<CollectedInfo>é</CollectedInfo>", 1000)));
            GZipEncoder encoder = new GZipEncoder();

            byte[] compressed = encoder.CompressBytes(info);

            // 0x1f 0x8b are the two header bytes that begin every gzip stream.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, compressed.Take(2));
            Assert.Equal(info, encoder.DecompressBytes(compressed));
        }

        [Fact]
        public void RequestRateValidatorKeepsTheNormalAndTheExtendedInterval()
        {
            RequestRateValidator validator = new RequestRateValidator();
            // A new validator has no last request, so the first request is allowed.
            Assert.True(validator.WasAllowedTimeBetweenRequestsObeyed());

            // Worked bounds: 6 minutes passes the normal interval but not the extended one, and 16
            // minutes passes the extended one. 4 minutes fails the normal one, so the normal
            // interval lies above 4 and at most 6 minutes.
            validator.LastRequestTime = DateTime.Now.AddMinutes(-6);
            Assert.True(validator.WasAllowedTimeBetweenRequestsObeyed());
            validator.UseExtendedAllowedTime = true;
            Assert.Equal(ErrorCode.RequestRateExceeded,
                Assert.Throws<CollectInfoException>(() => validator.WasAllowedTimeBetweenRequestsObeyed()).ErrorCode);
            validator.LastRequestTime = DateTime.Now.AddMinutes(-16);
            Assert.True(validator.WasAllowedTimeBetweenRequestsObeyed());
            validator.UseExtendedAllowedTime = false;
            validator.LastRequestTime = DateTime.Now.AddMinutes(-4);
            Assert.Throws<CollectInfoException>(() => validator.WasAllowedTimeBetweenRequestsObeyed());
        }

        [Fact]
        public void PropertyCacheIsWrittenAndReadBack()
        {
            string file = Path.Combine(Programs.NewFolder(), "PropertyCache.xml");
            // One instance writes the value to the file; a second instance, built on the same
            // path, must read it back from disk.
            new PropertyCache(new FileSystemStorageAdapter(), new SerializationHelper(), file)
                .SetValueForProperty(KnownCacheableProperty.LastTimeSent, "2026-12-14T10:00:00");

            PropertyCache readBack = new PropertyCache(new FileSystemStorageAdapter(), new SerializationHelper(), file);

            Assert.Equal("2026-12-14T10:00:00", readBack.GetValueForProperty(KnownCacheableProperty.LastTimeSent));
            // An unknown key reads as null rather than throwing.
            Assert.Null(readBack.GetValueForProperty("Missing"));
        }

        [Fact]
        public void SchemaProviderTakesTheCachedSchemaBeforeADownload()
        {
            string uri = "https://localhost/NGP/tests/schema";
            SchemaCache cache = new SchemaCache(new IsolatedStorageAdapter(IsolatedStorageScope.User | IsolatedStorageScope.Assembly));
            // Saved under the same uri the provider is given, and holding one element, so Items
            // has exactly one entry.
            cache.SaveSchema("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"CollectedInfo\" /></xs:schema>", uri);

            // With no service to download from, only the cache can give the schema.
            Assert.Single(new SchemaProvider(null, cache, new SchemaConverter(), uri).DefaultSchema.Items);
        }
    }
}
