/*
 * Throttles requests by comparing the time since LastRequestTime against either a normal or an
 * extended interval, both in seconds. The owner sets LastRequestTime and UseExtendedAllowedTime
 * after each request, and calls WasAllowedTimeBetweenRequestsObeyed before the next one.
 */
using System;

using MITETOR.NGPCollectInfoClient.Model.Interfaces;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Data;

namespace MITETOR.NGPCollectInfoClient.Model.Validators
{
	public class RequestRateValidator : MITETOR.NGPCollectInfoClient.Model.Interfaces.IRequestRateValidator
	{
		#region Private Fields (4) 

		private double _allowedTimeBetweenRequests;
		/// <summary>
		/// The field starts at DateTime.MinValue, so the first check always passes.
		/// </summary>
		private System.DateTime _lastRequestTime;
		private double _extendedAllowedTimeBetweenRequests;
		private bool _useExtendedAllowedTime;

		#endregion Private Fields 

		#region Constructors (1) 

		public RequestRateValidator()
		{
			_allowedTimeBetweenRequests = (5 * 60); // 5 minutes
			_extendedAllowedTimeBetweenRequests = (15 * 60); // 15 minutes
			_useExtendedAllowedTime = false;
		}

		#endregion Constructors 

		#region Public Properties (4) 

		public double AllowedTimeBetweenRequests
		{
			get { return _allowedTimeBetweenRequests; }
			set { _allowedTimeBetweenRequests = value; }
		}
		
		public double ExtendedAllowedTimeBetweenRequests
		{
			get { return _extendedAllowedTimeBetweenRequests; }
			set { _extendedAllowedTimeBetweenRequests = value; }
		}

		public bool UseExtendedAllowedTime
		{
			get { return _useExtendedAllowedTime; }
			set { _useExtendedAllowedTime = value; }
		}

		public System.DateTime LastRequestTime
		{
			get { return _lastRequestTime; }
			set { _lastRequestTime = value; }
		}

		#endregion Public Properties 

		#region Public Methods (1) 

		public bool WasAllowedTimeBetweenRequestsObeyed()
		{
			System.DateTime now = System.DateTime.Now;
			System.TimeSpan difference = (now - _lastRequestTime);
			// For example, with the defaults and a last request at 10:00:00, a check at 10:03:00
			// gives 180 seconds, which is below 300, so it throws; with the extended interval the
			// wait is 900 seconds.
			double allowedTimeBetweenRequests = _useExtendedAllowedTime ? _extendedAllowedTimeBetweenRequests : _allowedTimeBetweenRequests;

			if (difference.TotalSeconds >= allowedTimeBetweenRequests)
				return true;
			// The method never returns false; a call that comes too early throws
			// RequestRateExceeded.
			throw new CollectInfoException(string.Format("The allowed time between requests of {0} secs was exceeded.", allowedTimeBetweenRequests), ErrorCode.RequestRateExceeded);
		}

		#endregion Public Methods 
	}
}
