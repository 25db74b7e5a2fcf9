using System;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenteLio.Model;

namespace ZenteLio.Services
{
    /// <summary>
    /// This class works with the isolated storage accounts
    /// storage accounts for the user (only 1 application
    /// 
    /// The storage account saves off account key details.
    /// </summary>
    public static class ProfileManager
    {
        //Filename structure
        private static readonly string FilenamePrefix = "UserAccount_";
        /// <summary>
        /// Load only picks up files matching this prefix and suffix, so changing either hides
        /// existing accounts.
        /// </summary>
        private static readonly string FilenameSuffix = ".vz";
        private static readonly string FilenameTemplate = FilenamePrefix + "{0}" + FilenameSuffix;

        /// <summary>
        /// Save the given account
        /// </summary>
        /// <param name="account"></param>
        public static void Save(Account account)
        {
            // One file per username, so saving an account with an existing username overwrites
            // that file.
            string fileName = String.Format(FilenameTemplate, account.Username);
            var userStoreForApplication = IsolatedStorageFile.GetUserStoreForAssembly();
            // FileMode.Create truncates an existing file, so a shorter document leaves no stale
            // trailing bytes.
            using (var stream = userStoreForApplication.OpenFile(fileName, FileMode.Create))
            using (var writer = XmlWriter.Create(stream))
            {
                //Serialize the object
                var serializer = new XmlSerializer(account.GetType());
                serializer.Serialize(writer, account);
            }
        }

        /// <summary>
        /// Delete the given account
        /// </summary>
        /// <param name="account"></param>
        public static void Delete(Account account)
        {
            string fileName = String.Format(FilenameTemplate, account.Username);
            var userStoreForApplication = IsolatedStorageFile.GetUserStoreForAssembly();
            // Deleting an account that was never saved does nothing rather than throwing.
            if (userStoreForApplication.FileExists(fileName))
                userStoreForApplication.DeleteFile(fileName);
        }

        /// <summary>
        /// Load all accounts
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Account> Load()
        {
            var result = new List<Account>();
            var userStoreForApplication = IsolatedStorageFile.GetUserStoreForAssembly();
            // Other files in the same store are skipped by the name filter.
            string[] fileNames = userStoreForApplication.GetFileNames().Where(fn => fn.StartsWith(FilenamePrefix) && fn.EndsWith(FilenameSuffix)).ToArray();
            foreach (var fileName in fileNames)
            {
                using (var stream = userStoreForApplication.OpenFile(fileName, FileMode.Open))
                using (var reader = XmlReader.Create(stream))
                {
                    var serializer = new XmlSerializer(typeof(Account));
                    // A corrupt or unreadable file throws here and aborts the whole load; no
                    // partial list is returned.
                    result.Add((Account)(serializer.Deserialize(reader)));
                }
            }

            return result;
        }
    }
}
