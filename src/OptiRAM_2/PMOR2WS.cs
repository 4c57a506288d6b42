/*
 * SOAP client for one operation: CheckForUpdate sends the version string and gets back a flag plus
 * a URL, read from the reply array in that order. The caller sets the endpoint Url.
 */
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Miteno.OptiRAM.pmor2ws
{
	/// <summary>
	/// Proxy of the update web service (UpdateService.asmx).
	/// </summary>
	[WebServiceBinding(Name = "PMOR2WSSoap", Namespace = "http://tempuri.org/")]
	public class PMOR2WS : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://tempuri.org/CheckForUpdate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool CheckForUpdate(string version, out string url)
		{
			object[] results = this.Invoke("CheckForUpdate", new object[] {version});
			url = (string)results[1];
			return (bool)results[0];
		}
	}
}
