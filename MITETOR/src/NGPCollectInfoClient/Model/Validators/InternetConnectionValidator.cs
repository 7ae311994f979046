/*
 * Asks the WinINet InternetGetConnectedState call whether the machine reports an Internet
 * connection, and turns a negative answer into a CollectInfoException with NoInternetConnection.
 */
using System.Runtime.InteropServices;

using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Interfaces;

namespace MITETOR.NGPCollectInfoClient.Model.Validators
{
	public class InternetConnectionValidator : MITETOR.NGPCollectInfoCommons.Interfaces.IValidator<string>
	{
		#region Public Methods

		/// <summary>
		/// The argument is not used, and false is never returned: the method either returns true or
		/// throws.
		/// </summary>
		public bool Validate(string validationItem)
		{
			bool internetConnected = IsConnectedToInternet();
			if (!internetConnected)
				throw new CollectInfoException("There is no Internet Connection.", ErrorCode.NoInternetConnection);
			return internetConnected;
		}
		#endregion
		#region Private Methods

		private bool IsConnectedToInternet() {
			// The connection-type flags written here are discarded; only the boolean result
			// matters.
			int ConnDesc;
			return InternetGetConnectedState(out ConnDesc, 0);
		}
		#region WinApi

		[DllImport("wininet.dll")]
		private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

		#endregion
		#endregion
	}
}
