// Stand-in of org.apache.http.message.BasicNameValuePair: a request header that a
// UrlImageViewHelper.RequestPropertiesCallback returns.
using Android.Runtime;

namespace Org.Apache.Http.Message
{
	[Register ("org/apache/http/message/BasicNameValuePair", DoNotGenerateAcw = true)]
	public class BasicNameValuePair : Java.Lang.Object, INameValuePair
	{
		public BasicNameValuePair (string name, string value) { Name = name; Value = value; }
		public string Name { get; }
		public string Value { get; }
	}
}
