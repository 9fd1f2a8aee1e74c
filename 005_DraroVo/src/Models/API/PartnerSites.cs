using System;

namespace DraroVo.Models.API
{
    /// <summary>
    /// Addresses (no trailing '/') of the partner sites the home cards log in to and of the app's own site, which
    /// holds the purchase page. Read like the server address: ZENVARIA_SITE_NUTRITION,
    /// ZENVARIA_SITE_FITNESS, ZENVARIA_SITE_SHOP, ZENVARIA_SITE for one site; else ZENVARIA_SITES + "/nutrition",
    /// "/fitness", "/shop" (the own site is ZENVARIA_SITES itself); else the original address.
    /// </summary>
    public static class PartnerSites
    {
        public static string Diet => Get("nutrition", "https://nutrition.health.example");
        public static string Gym => Get("fitness", "https://fitness.health.example");
        public static string Shop => Get("shop", "https://shop.zenvaria.example");
        public static string Zenvaria => Get("", "https://zenvaria.example");

        static string Get(string name, string original)
        {
            string one = Environment.GetEnvironmentVariable(name == "" ? "ZENVARIA_SITE" : "ZENVARIA_SITE_" + name.ToUpperInvariant());
            if (!string.IsNullOrWhiteSpace(one))
                return one.Trim().TrimEnd('/');
            string all = Environment.GetEnvironmentVariable("ZENVARIA_SITES");
            if (!string.IsNullOrWhiteSpace(all))
                return all.Trim().TrimEnd('/') + (name == "" ? "" : "/" + name);
            return original;
        }
    }
}
