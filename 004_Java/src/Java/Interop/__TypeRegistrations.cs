/*
 * Registers with the Java-interop type manager how Java class names in this package map to managed
 * types. This lets a Java object of that class, when it reaches C#, be wrapped as
 * ShowMoreTextView.
 */
using System;

namespace Java.Interop
{
    internal class __TypeRegistrations
    {
        private static string[] package_com_lanvovik_showmoretextview_mappings;

        public static void RegisterPackages()
        {
            TypeManager.RegisterPackages(
                new string[] { "com/lanvovik/showmoretextview" },
                new Converter<string, Type>[] { new Converter<string, Type>(lookup_com_lanvovik_showmoretextview_package) });
        }

        /// <summary>
        /// Returns null when the Java name has no entry, leaving the type manager to fall back to
        /// its other mappings.
        /// </summary>
        private static Type Lookup(string[] mappings, string javaType)
        {
            string managedType = TypeManager.LookupTypeMapping(mappings, javaType);
            if (managedType == null)
                return null;
            // The mapped name has no assembly part, so Type.GetType searches only the calling
            // assembly and the core library.
            return Type.GetType(managedType);
        }

        private static Type lookup_com_lanvovik_showmoretextview_package(string klass)
        {
            // The table is built lazily on the first lookup. Each entry is a Java class name and a
            // managed type name separated by a colon.
            if (package_com_lanvovik_showmoretextview_mappings == null)
            {
                package_com_lanvovik_showmoretextview_mappings = new string[]
                {
                    "com/lanvovik/showmoretextview/ShowMoreTextView:Lanvovik.ShowMoreTextViewLib.ShowMoreTextView"
                };
            }
            return Lookup(package_com_lanvovik_showmoretextview_mappings, klass);
        }

        public __TypeRegistrations()
        {
        }
    }
}
