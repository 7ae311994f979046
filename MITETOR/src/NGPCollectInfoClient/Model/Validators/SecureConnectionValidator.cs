using System;

using MITETOR.NGPCollectInfoClient.Model.Interfaces;
using MITETOR.NGPCollectInfoCommons.Exceptions;
using MITETOR.NGPCollectInfoCommons.Data;

namespace MITETOR.NGPCollectInfoClient.Model.Validators
{
	public class SecureConnectionValidator : MITETOR.NGPCollectInfoClient.Model.Interfaces.ISecureConnectionValidator
	{
		#region ISecureConnectionValidator Members

		public bool IsSecureURL(string url)
		{
			// The prefix check ignores case, and any other URL throws, so this never returns
			// false.
			if (url.ToLower().StartsWith("https://"))
			{
				return true;
			}
			throw new CollectInfoException(string.Format("HTTPS should be used to connect to the service."), ErrorCode.SecureConnectionRequired);
		}

		#endregion
	}
}
