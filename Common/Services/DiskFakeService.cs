/*
 * Supplies navigation content by reading text files from the user's Documents folder, overriding
 * GetContent from MainNavigationItems. The three public properties return fixed file names that
 * callers can pass in as the url. Reading only happens when the application runs with elevated
 * permissions, and every failure to find content yields an empty string.
 */
using System;
using System.Threading.Tasks;

using RenbeRia.Silverlight.Play.Common.Services;
using System.IO;
using System.Windows;


namespace RenbeRia.Silverlight.Play.Common.Services
{
    public class DiskFakeService : MainNavigationItems
    {
        private const string CATEGORIES_XML_FAKE = "categories.xml";
        private const string ITEMS_XML_FAKE = "nawigacja.xml";
        private const string ITEMS_CATEGORIES_XML_FAKE = "nawigacja_categories.xml";
      
        public string CATEGORIES_XML
        {
            get
            {
                return CATEGORIES_XML_FAKE;
            }
        }
        public string ITEMS_XML
        {
            get
            {
                return ITEMS_XML_FAKE;
            }
        }
        public string ITEMS_CATEGORIES_XML
        {
            get
            {
                return ITEMS_CATEGORIES_XML_FAKE;
            }
        }

        /// <summary>
        /// The url is used as a file name relative to the Documents folder.
        /// </summary>
        public async override Task<string> GetContent(string url)
        {
            return await ReadContent(url);
        }

        private async Task<string> ReadContent(string name)
        {
          string result = null;
            // Without elevated permissions the folder is never touched and the result stays null.
            if(Application.Current.HasElevatedPermissions)
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                string fullpath = System.IO.Path.Combine(folder,name);
                // A missing file is not treated as an error; it also leaves the result null.
                if (File.Exists(fullpath))
                {
                    //read file
                    using (StreamReader sr = new StreamReader(fullpath))
                    {
                        result = await sr.ReadToEndAsync();
                    }
                }

            }

            // Maps null to an empty string, so callers cannot tell missing permissions from a
            // missing file.
            return result == null ? "" : result;
        }
        

    }
}
