using System;
using System.Net;
using System.IO;
using System.Text;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;
using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Interfaces;
using MITETOR.NGPCollectInfoClient.Model.Data;
using System.Web;

namespace MITETOR.NGPCollectInfoClient.Model.Web
{
	public class CollectInfoServiceProxy : MITETOR.NGPCollectInfoClient.Model.Interfaces.ICollectInfoService
    {
		private System.DateTime _lastTimeSent;
        private IPropertyCache _propertyCache;
        private IZipEncoder _zipEncoder;
        private string _serviceUrl;
        private string _applicationId;
		private string _defaultSchemaUri;
		private IRequestRateValidator _requestRateValidator;
		private ISecureConnectionValidator _secureConnectionValidator;

        public CollectInfoServiceProxy(string serviceUrl, string applicationId, IPropertyCache propertyCache, IZipEncoder zipEncoder, string defaultSchemaUri)
        {
            _serviceUrl = serviceUrl;
            _propertyCache = propertyCache;
            _lastTimeSent = DateTime.MinValue;
            _applicationId = applicationId;
			_defaultSchemaUri = defaultSchemaUri;
            _zipEncoder = zipEncoder;
        }

		public ISecureConnectionValidator SecureConnectionValidator
		{
			get { return _secureConnectionValidator; }
			set { _secureConnectionValidator = value; }
		}

		public IRequestRateValidator RequestRateValidator
		{
			get { return _requestRateValidator; }
			set { _requestRateValidator = value; }
		}

        #region ICollectInfoService Members
        public DateTime LastTimeSent
        {
            get
            {
                // MinValue means the time is not yet known, so the cache is consulted until it
                // yields a value.
                if (_lastTimeSent == DateTime.MinValue)
                {
                    // Check if it is on the cache.
                    string value = _propertyCache.GetValueForProperty(KnownCacheableProperty.LastTimeSent);
                    if (!string.IsNullOrEmpty(value))
                        _lastTimeSent = Convert.ToDateTime(value).ToLocalTime();
                }
				// Reading this also returns the rate validator to its normal interval and sets its
				// last request time to this value.
				UpdateRequestRateValidator(false);
                return _lastTimeSent;
            }
        }

		/// <summary>
		/// Sends the information collected to the server.
		/// </summary>
		/// <remarks>
		/// Peculiar behaviours of this method include, the following, for examples:
		/// - If CollectInfoException is thrown it means the info failed to be send to the server, however
		/// - If CollectInfoException is not thrown it means the info was sent to the server, but this does
		///   NOT mean the server received it. In order to have perfect guarantees that the server got the 
		///   info the job needs to be done on the server side, or via an additional downstream protocol.
		/// </remarks>
		/// <param name="info"></param>
        public void UploadCollectedInfo(string info)
        {
			// Both validators throw on failure, so this branch only covers one that returns false.
			if (!ValidateBeforeRequest(_serviceUrl))
				throw new CollectInfoException("A registered Validator silently failed.", ErrorCode.Unknown);

			bool success = true;
			// Recorded and persisted before sending, so a failed attempt still counts toward the
			// rate limit and the time survives restarts.
			_lastTimeSent = DateTime.Now;
			_propertyCache.SetValueForProperty(KnownCacheableProperty.LastTimeSent, _lastTimeSent.ToUniversalTime().ToString("s"));

			try
			{
				NGPCollectInfoService service = new NGPCollectInfoService(_serviceUrl);
				byte[] infoAsBytes = Encoding.UTF8.GetBytes(info);
				// The service receives UTF-8 bytes compressed by the zip encoder, not the XML
				// text.
				byte[] compressedInfo = _zipEncoder.CompressBytes(infoAsBytes);

				// Use the system proxy settings
				service.Proxy = WebRequest.GetSystemWebProxy();

				service.UploadCollectedInfo(_applicationId, compressedInfo, _defaultSchemaUri);
			}
			catch (Exception e)
			{
				success = false;
				throw new CollectInfoException(e.Message, e, ErrorCode.SendingFailed);
			}
			finally
			{
				// After a failure, the next request must wait the extended interval.
				UpdateRequestRateValidator(!success);
			}
        }

		/// <summary>
		/// Downloads the schema used to validate the collected info.
		/// </summary>
		/// <returns>The schema asked to download.</returns>
        public string DownloadSchema(string uri)
        {
			if (!ValidateBeforeRequest(uri))
				throw new CollectInfoException("A registered Validator silently failed.", ErrorCode.Unknown);
			try
			{
				HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
				// Use the system proxy settings
				request.Proxy = WebRequest.GetSystemWebProxy();
				request.Method = "GET";
				WebResponse response = request.GetResponse();
				string schemaContents = string.Empty;

				using (WebResponse webResponse = response)
				using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
					schemaContents = streamReader.ReadToEnd();

				return schemaContents;
			}
			catch (WebException webException)
			{
				// Only WebException is mapped here, and the extended wait is measured from the
				// last upload time, not from this download.
				UpdateRequestRateValidator(true);
				throw new CollectInfoException(webException.Message, webException, ErrorCode.XmlSchemaMissing);
			}
        }
		#endregion
		#region Private Methods

		private bool ValidateBeforeRequest(string url)
		{
			bool validated = true;
			// A validator that is not set is skipped. The HTTPS check runs first, so a plain HTTP
			// URL fails before the rate is checked.
			if (_secureConnectionValidator != null)
				validated &= _secureConnectionValidator.IsSecureURL(url);
			if (_requestRateValidator != null)
				validated &= _requestRateValidator.WasAllowedTimeBetweenRequestsObeyed();
			return validated;
		}

		private void UpdateRequestRateValidator(bool useExtendedTime)
		{
			if (_requestRateValidator != null)
			{
				_requestRateValidator.UseExtendedAllowedTime = useExtendedTime;
				_requestRateValidator.LastRequestTime = _lastTimeSent;
			}
		}
		#endregion
	}
}
