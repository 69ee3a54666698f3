using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// Various helper methods for loading property pages.
    /// </summary>
    public class UIPropertyPage
    {
        // Data Members (1)
        private static ProductInfo productInfo; // Supports relocation of CaldaVan.UIFramework

        /// <summary>
        /// Gets the global root folder for our property pages to reside
        /// </summary>
        /// <value>The root folder.</value>
        public static string RootFolder
        {
            get 
            {
                // Define ProductInfo if null
                if (productInfo == null)
                    productInfo = ProductInfo.Current;
                return Path.Combine(productInfo.InstallPath, "Property Pages");
            }
        }

        /// <summary>
        /// Builds the property page file nameName given the Type base class, language and screen resolution
        /// </summary>
        /// <exclude />
        /// <param name="_class"></param>
        /// <param name="_language"></param>
        /// <param name="_resolution"></param>
        /// <returns></returns>
        public static string Filename(Type _class, string _language = "en-us", string _resolution = "Default")
        {
            string _className = _class.FullName;
            if (_className.StartsWith("CaldaVan."))
                _className = _className.Substring("CaldaVan.".Length);
            // Example: class "CaldaVan.A.B" gives <install>/Property Pages/en-us/Default/A.B.xml.
            return Path.Combine(RootFolder, _language, _resolution, _className + ".xml");
        }

        /// <summary>
        /// Checks whether a page exists (for a given language and screen resolution)
        /// </summary>
        /// <exclude/>
        /// <param name="_class"></param>
        /// <param name="_language"></param>
        /// <param name="_resolution"></param>
        /// <returns></returns>
        public static bool PropertyPageExists(Type _class, string _language = "en-us", string _resolution = "Default")
        {
            string propertyPageFilename = Filename(_class, _language, _resolution);
            bool exists = File.Exists(propertyPageFilename);

            if (!exists)
            {
                Assembly assembly = Assembly.GetAssembly(_class);
                string className = _class.ToString();
                if (className.StartsWith("CaldaVan."))
                    className = className.Substring("CaldaVan.".Length);
                // The embedded resource name is built from the type's namespace plus
                // ".Property_Pages." and the trimmed class name.
                className = _class.Namespace + ".Property_Pages." + className + ".xml";
                string[] names = assembly.GetManifestResourceNames();
                Stream stream = assembly.GetManifestResourceStream(className);
                exists = stream != null;
            }

            return exists;
        }
            

        /// <summary>
        /// Loads the property page for the specified object type for the given language and screen resolution.
        /// </summary>
        /// <param name="_class"></param>
        /// <param name="_language"></param>
        /// <param name="_resolution"></param>
        /// <returns></returns>
        public static UIMasterControl LoadPropertyPage(Type _class, string _language = "en-us", string _resolution = "Default")
        {
            string propertyPageFilename = Filename(_class, _language, _resolution);

            // A file in the install folder takes precedence over the embedded resource, so pages
            // can be overridden without rebuilding.
            if (File.Exists(propertyPageFilename))
            {
                // Create an XmlSerializer
                XmlSerializer serializer = new XmlSerializer(typeof(UIMasterControl));

                // Load the file
                FileStream fstream = new FileStream(propertyPageFilename, FileMode.Open, FileAccess.Read);

                // Deserialize a UIMasterControl from the file
                UIMasterControl pageContents = (UIMasterControl)serializer.Deserialize(fstream);

                // Close is not reached if Deserialize throws, so the file stays open in that case.
                fstream.Close();

                return pageContents;
            }
            else
            {
                //****************************
                // Load from Resource
                //****************************
                Assembly assembly = Assembly.GetAssembly(_class);
                string className = _class.ToString();
                if (className.StartsWith("CaldaVan."))
                    className = className.Substring("CaldaVan.".Length);
                className = _class.Namespace + ".Property_Pages." + className + ".xml";
                string[] names = assembly.GetManifestResourceNames();
                Stream stream = assembly.GetManifestResourceStream(className);
                if (stream != null)
                {
                    // Create an XmlSerializer
                    XmlSerializer serializer = new XmlSerializer(typeof(UIMasterControl));

                    // Deserialize a UIMasterControl from the resource
                    UIMasterControl pageContents = (UIMasterControl)serializer.Deserialize(stream);

                    stream.Close();

                    return pageContents;
                }
                else
                {
                    // Null means no page was found in either location; callers must handle it.
                    return null;
                }
            }
        }
    }
}
