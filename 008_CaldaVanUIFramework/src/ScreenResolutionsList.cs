using System.Collections.Generic;
using System.IO;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// Creates List of Screen Resolutions (based off of the contents of a language folder within the Property Pages folder).
    /// </summary>
    public class ScreenResolutionsList : List<string>
    {
        #region Data Members (3) 

        private ProductInfo productInfo;
        private string propertyPagesFolder;
        private string languageFolder;

        #endregion Data Members 

        #region Constructors (1) 

        /// <summary>
        /// Instantiates a new ScreenResolutionsList object
        /// </summary>
        public ScreenResolutionsList()
        {
            productInfo = ProductInfo.Current;
            propertyPagesFolder = Path.Combine(productInfo.InstallPath, "Property Pages");
            DirectoryInfo propertyPages = new DirectoryInfo(propertyPagesFolder);
            // Created here so the later Load and New calls have a root folder to work in.
            if (!propertyPages.Exists)
                Directory.CreateDirectory(propertyPagesFolder);
        } // End Method ScreenResolutionsList()

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Load the Screen Resolutions List
        /// </summary>
        /// <param name="language">Language folder</param>
        public void Load(string language)
        {
            languageFolder = Path.Combine(propertyPagesFolder, language);
            DirectoryInfo languagefolder = new DirectoryInfo(languageFolder);
            if (languagefolder.Exists)
            {
                // Cleared only on success, so a missing language keeps the previous list while
                // languageFolder is reset.
                Clear();
                foreach (DirectoryInfo resolutionFolder in languagefolder.GetDirectories())
                {
                    // Add the resolution to the list
                    Add(resolutionFolder.Name);
                }
            }
            else
            {
                // Load must succeed before New is called, because New uses languageFolder and
                // fails when it is null.
                languageFolder = null;
                throw new DirectoryNotFoundException(languagefolder.FullName);
            }
        }

        /// <summary>
        /// Creates a new folder for a new screen resolution
        /// </summary>
        /// <param name="newScreenResolution">New Resolution to be Added to the List of Folders</param>
        public void New(string newScreenResolution)
        {
            // Check to make sure it doesn't already exist
            if (!Contains(newScreenResolution))
            {
                // Create resolution folder inside the language folder
                DirectoryInfo languageFolder = new DirectoryInfo(this.languageFolder);
                DirectoryInfo resolutionFolder = languageFolder.CreateSubdirectory(newScreenResolution);

                // Add the resolution to the list
                Add(newScreenResolution);

            }
        }

        #endregion Methods 
    }
}
