using System.Collections.Generic;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// Calculates the Languages List (based off of the contents of the Property Pages folder).
    /// </summary>
    public class LanguagesList : List<string>
    {
        #region Data Members (2) 

        private ProductInfo productInfo;
        private string propertyPagesFolder;

        #endregion Data Members 

        #region Properties (1) 

        /// <summary>
        /// Returns the base path of the Property Pages
        /// </summary>
        public string PropertyPagesFolder { get { return propertyPagesFolder; } }

        #endregion Properties 

        #region Constructors (1) 

        /// <summary>
        /// Instantiates a new LanguageList object
        /// </summary>
        public LanguagesList()
        {
            productInfo = ProductInfo.Current;
            propertyPagesFolder = Path.Combine(productInfo.InstallPath, "Property Pages");
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Loads the Languages List
        /// </summary>
        public void Load()
        {
            DirectoryInfo propertyPages = new DirectoryInfo(propertyPagesFolder);


            // Every subfolder counts as a language; a missing folder throws
            // DirectoryNotFoundException, and calling Load twice duplicates entries because the
            // list is not cleared.
            foreach (DirectoryInfo languageFolder in propertyPages.GetDirectories())
            {
                // Add the language to the list
                Add(languageFolder.Name);
            }
        }

        /// <summary>
        /// Creates a new folder for a new language with a Default folder inside which will hold the property pages for this language
        /// </summary>
        /// <param name="newLanguage">New Language to be Added to the List of Folders</param>
        public void New(string newLanguage)
        {
            // Check to make sure it doesn't already exist
            if (!Contains(newLanguage))
            {
                // Create language folder and Default subfolder
                DirectoryInfo propertyPages = new DirectoryInfo(propertyPagesFolder);
                DirectoryInfo languageFolder = propertyPages.CreateSubdirectory(newLanguage);
                // Every new language gets a Default resolution folder, matching the default
                // resolution used by UIPropertyPage.
                DirectoryInfo defaultFolder = languageFolder.CreateSubdirectory("Default");

                // Add the language to the list
                Add(newLanguage);
                
            }
        }

        #endregion Methods 
    }
}
