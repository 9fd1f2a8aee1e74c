using System;

namespace DraroVo.classes.Requests
{
    /// <summary>The purchase page of the app's site (billing happens there, never in the app).</summary>
    public static class LicensePage
    {
        /// <summary>The page that sells level acces (Banoo, Banoo2, ZenvariaChat, FullA, PrivateVisit) to username.</summary>
        public static string Url(string username, string acces) =>
            Models.API.PartnerSites.Zenvaria + "/License/index/?Username=" + Uri.EscapeDataString(username ?? "") + "&Acces=" + acces;
    }
}
