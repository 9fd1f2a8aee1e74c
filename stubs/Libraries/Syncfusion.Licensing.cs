// Stand-in of Syncfusion.Licensing: the licence key the app registers is kept; nothing is checked.
namespace Syncfusion.Licensing
{
	public static class SyncfusionLicenseProvider
	{
		public static string LicenseKey { get; private set; }
		public static void RegisterLicense (string licenseKey) => LicenseKey = licenseKey;
	}
}
