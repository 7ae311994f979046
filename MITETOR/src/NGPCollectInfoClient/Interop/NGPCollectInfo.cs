/*
 * Exposes the collection client to COM callers, forwarding each request to a collect-info model
 * that a factory builds on first use. Send reports expected failures through an out error code and
 * a stored message instead of throwing, so a caller checks the code and then reads
 * LastErrorMessage. Unexpected exceptions still reach the caller as a COMException.
 */
using System.Runtime.InteropServices;

using MITETOR.NGPCollectInfoClient.Model;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;

using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoCommons.Exceptions;

namespace MITETOR.NGPCollectInfoClient.Interop
{
	[ComVisible(true)]
	[Guid("4A9C3416-4D18-4550-8264-5E80C55C330C")]
	[ClassInterface(ClassInterfaceType.None)]
	public class NGPCollectInfo : MITETOR.NGPCollectInfoClient.Interop.INGPCollectInfo
    {
		private ICollectInfoModel _collectInfoModel;
		private string _lastErrorMessage;

		/// <summary>
		/// The model is built lazily, so constructing this COM object does no work, and the setter
		/// lets a different model be put in place before first use.
		/// </summary>
		private ICollectInfoModel CollectInfoModel
		{
			get {
				if (_collectInfoModel == null)
				{
					ICollectInfoFactory collectInfoFactory = new CollectInfoFactory();
					_collectInfoModel = collectInfoFactory.CreateCollectInfoModel();
				}
				return _collectInfoModel; 
			}
			set { _collectInfoModel = value; }
		}

		#region INGPCollectInfo Members

		public System.DateTime LastTimeSent
		{
			get
			{
				try
				{
					return CollectInfoModel.LastTimeSent;
				}
				catch (System.Exception ex)
				{
					throw new COMException(ex.Message);
				}
			}
		}

		public string LastErrorMessage
		{
			get
			{
				return _lastErrorMessage;
			}
		}

		public void Send(string infoXml, out ErrorCode errorCode)
		{
			try
			{
				if (string.IsNullOrEmpty(infoXml))
				{
					_lastErrorMessage = "The received infoXml is null or empty.";
					errorCode = ErrorCode.InvalidXml;
				}
				else
				{
					CollectInfoModel.Send(infoXml);
					_lastErrorMessage = "";
					errorCode = ErrorCode.NoError;
				}
			}
			catch (CollectInfoException ex)
			{
				_lastErrorMessage = ex.Message;
				errorCode = ex.ErrorCode;
				// A CollectInfoException that carries NoError would otherwise look like success to
				// the caller, so it is rethrown instead.
				if (errorCode == ErrorCode.NoError)
				{
					throw new COMException(ex.Message, ex);
				}
			}
			catch (System.Exception ex)
			{
				_lastErrorMessage = ex.Message;
				errorCode = ErrorCode.Unknown;
				throw new COMException(ex.Message, ex);
			}
		}

		#endregion
	}
}
