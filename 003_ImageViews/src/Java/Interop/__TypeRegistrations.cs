/*
 * Tells the Android runtime how to map Java class names in com/renraro/kenburnsview to managed
 * types. RegisterPackages registers a lookup that builds a table of "javaName:managedName" pairs
 * on first use and resolves a match with Type.GetType.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {
		static string [] package_com_renraro_kenburnsview_mappings;

		/// <summary>
		/// The mapping table is created only on the first lookup and kept for later calls.
		/// </summary>
		static Converter<string, Type> lookup_com_renraro_kenburnsview_package = klass => {
			if (package_com_renraro_kenburnsview_mappings == null)
				package_com_renraro_kenburnsview_mappings = new string [] {"com/renraro/kenburnsview/BuildConfig:ImageViews.KenBurns.BuildConfig","com/renraro/kenburnsview/IncompatibleRatioException:ImageViews.KenBurns.IncompatibleRatioException","com/renraro/kenburnsview/KenBurnsView:ImageViews.KenBurns.KenBurnsView","com/renraro/kenburnsview/MathUtils:ImageViews.KenBurns.MathUtils","com/renraro/kenburnsview/RandomTransitionGenerator:ImageViews.KenBurns.RandomTransitionGenerator","com/renraro/kenburnsview/Transition:ImageViews.KenBurns.Transition"};

			return Lookup (package_com_renraro_kenburnsview_mappings, klass);
		};

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages(new [] {"com/renraro/kenburnsview"}, new Converter<string, Type> [] { lookup_com_renraro_kenburnsview_package });
		}

		static Type Lookup (string [] mappings, string javaType)
		{
			string managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java name missing from the table yields null. The stored managed names carry no
			// assembly, so Type.GetType searches only the calling assembly and mscorlib.
			return managedType == null ? null : Type.GetType (managedType);
		}
	}
}
