using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Web.Services;

namespace MITETOR.NGPCollectInfoClient.Model.Web
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name = "NGPCollectInfoServiceSoap", Namespace = "http://collectinfo.example/ngp/1.0/")]
	public class NGPCollectInfoService : System.Web.Services.Protocols.SoapHttpClientProtocol
	{
		private System.Threading.SendOrPostCallback UploadCollectedInfoOperationCompleted;

		private bool useDefaultCredentialsSetExplicitly;

		public NGPCollectInfoService(string url)
		{
			this.Url = url;
			if ((this.IsLocalFileSystemWebService(this.Url) == true))
			{
				this.UseDefaultCredentials = true;
				this.useDefaultCredentialsSetExplicitly = false;
			}
			else
			{
				this.useDefaultCredentialsSetExplicitly = true;
			}
		}


		public new string Url
		{
			get
			{
				return base.Url;
			}
			set
			{
				if (((this.IsLocalFileSystemWebService(base.Url) == true)
							&& (this.useDefaultCredentialsSetExplicitly == false)
							&& (this.IsLocalFileSystemWebService(value) == false)))
				{
					base.UseDefaultCredentials = false;
				}
				base.Url = value;
			}
		}

		public new bool UseDefaultCredentials
		{
			get
			{
				return base.UseDefaultCredentials;
			}
			set
			{
				base.UseDefaultCredentials = value;
				this.useDefaultCredentialsSetExplicitly = true;
			}
		}


		public event UploadCollectedInfoCompletedEventHandler UploadCollectedInfoCompleted;

		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://collectinfo.example/ngp/1.0/UploadCollectedInfo", RequestNamespace = "http://collectinfo.example/ngp/1.0/", ResponseNamespace = "http://collectinfo.example/ngp/1.0/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void UploadCollectedInfo(string clientId, [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")] byte[] collectedInfo, string schemaUri)
		{
			object[] results = this.Invoke("UploadCollectedInfo", new object[] {
                    clientId,
                    collectedInfo,
                    schemaUri});
		}

		public void UploadCollectedInfoAsync(string clientId, byte[] collectedInfo, string schemaUri)
		{
			this.UploadCollectedInfoAsync(clientId, collectedInfo, schemaUri, null);
		}

		public void UploadCollectedInfoAsync(string clientId, byte[] collectedInfo, string schemaUri, object userState)
		{
			if ((this.UploadCollectedInfoOperationCompleted == null))
			{
				this.UploadCollectedInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadCollectedInfoOperationCompleted);
			}
			this.InvokeAsync("UploadCollectedInfo", new object[] {
                    clientId,
                    collectedInfo,
                    schemaUri}, this.UploadCollectedInfoOperationCompleted, userState);
		}

		private void OnUploadCollectedInfoOperationCompleted(object arg)
		{
			if ((this.UploadCollectedInfoCompleted != null))
			{
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.UploadCollectedInfoCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}

		public new void CancelAsync(object userState)
		{
			base.CancelAsync(userState);
		}

		private bool IsLocalFileSystemWebService(string url)
		{
			if (((url == null)
						|| (url == string.Empty)))
			{
				return false;
			}
			System.Uri wsUri = new System.Uri(url);
			if (((wsUri.Port >= 1024)
						&& (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
			{
				return true;
			}
			return false;
		}
	}
}
