/*
 * Tells the Android runtime's type manager which managed binding type stands for each Java class
 * of the one package it lists. RegisterPackages hands over the package prefix with a lookup
 * delegate. When the manager meets a class from that package, it calls the delegate, which builds
 * its name table on first use and resolves the class through Lookup.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	/// <summary>
	/// Internal and static-only, so the runtime calls into it instead of user code.
	/// </summary>
	internal class __TypeRegistrations {
		/// <summary>
		/// The two arrays are parallel: the first package prefix goes with the first converter.
		/// </summary>
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages(
					new string[]{
						"com/elvavan/urlimageviewhelper"
					},
					new Converter<string, Type> [] {
						lookup_com_elvavan_urlimageviewhelper_package
					});
		}

		/// <summary>
		/// Returns null when the Java name has no entry, or when the mapped managed name does not
		/// resolve with Type.GetType.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// Type.GetType resolves the managed name found in the table.
			return type == null ? null : Type.GetType (type);
		}

		/// <summary>
		/// Stays null until the first lookup, so the table costs nothing if no class from this
		/// package is ever wrapped.
		/// </summary>
		static string[] package_com_elvavan_urlimageviewhelper_mappings;

		static Type lookup_com_elvavan_urlimageviewhelper_package (string klass)
		{
			// Each entry reads "java/name:Managed.Name", and nested classes use $ on the Java side
			// and / on the managed side.
			if (package_com_elvavan_urlimageviewhelper_mappings == null)
				package_com_elvavan_urlimageviewhelper_mappings = new string[]{
					"com/elvavan/urlimageviewhelper/AssetUrlDownloader:Ralvaria.AssetUrlDownloader",
					"com/elvavan/urlimageviewhelper/BuildConfig:Ralvaria.BuildConfig",
					"com/elvavan/urlimageviewhelper/ContactContentUrlDownloader:Ralvaria.ContactContentUrlDownloader",
					"com/elvavan/urlimageviewhelper/ContentUrlDownloader:Ralvaria.ContentUrlDownloader",
					"com/elvavan/urlimageviewhelper/DrawableCache:Ralvaria.DrawableCache",
					"com/elvavan/urlimageviewhelper/FileUrlDownloader:Ralvaria.FileUrlDownloader",
					"com/elvavan/urlimageviewhelper/HttpUrlDownloader:Ralvaria.HttpUrlDownloader",
					"com/elvavan/urlimageviewhelper/LruBitmapCache:Ralvaria.LruBitmapCache",
					"com/elvavan/urlimageviewhelper/LruCache:Ralvaria.LruCache",
					"com/elvavan/urlimageviewhelper/SoftReferenceHashTable:Ralvaria.SoftReferenceHashTable",
					"com/elvavan/urlimageviewhelper/UrlImageViewHelper:Ralvaria.UrlImageViewHelper",
					"com/elvavan/urlimageviewhelper/UrlImageViewHelper$Loader:Ralvaria.UrlImageViewHelper/Loader",
					"com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable:Ralvaria.UrlImageViewHelper/ZombieDrawable",
					"com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable$Brains:Ralvaria.UrlImageViewHelper/ZombieDrawable/Brains",
				};
			// A class of the package that is missing from the table yields null.
			return Lookup (package_com_elvavan_urlimageviewhelper_mappings, klass);
		}
	}
}
