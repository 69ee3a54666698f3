/*
 * Checks name encryption on nodes and the Encrypt and Decrypt pair. Also checks how a node reads
 * the Lite edition from its project's licence brand and model.
 */
using System;
using System.Collections.Generic;
using CaldaVan.ISTree;
using CaldaVan.ZendeTro;
using Xunit;

namespace CaldaVan.ISTree.Tests
{
    public class LicenceTests
    {
        /// <summary>
        /// A node that keeps its name encrypted, as ISUser does.
        /// </summary>
        private class SecretNode : ISObject
        {
            /// <summary>
            /// Returning true is what makes EncryptedName differ from Name in the test below.
            /// </summary>
            public override bool EncryptName() { return true; }
        }

        private static LicenseInfoMessage Licence(LicenseInfoMessage.Brands brand, byte model)
        {
            // Only brand and model vary; the other licence fields are fixed and the lists empty.
            return new LicenseInfoMessage(brand, model, "K-1", null, null, true, false, DateTime.UtcNow, new List<LicenseInfoMessage.LicenseCapacity>(),
                new List<LicenseInfoMessage.Modules>(), new List<LicenseInfoMessage.LicenseDriverClass>(), false, DateTime.UtcNow, false);
        }

        [Fact]
        public void EncryptedNamesRoundTrip()
        {
            SecretNode node = new SecretNode { Name = "operator" };
            ISArea area = new ISArea { Name = "Hall" };

            Assert.NotEqual("operator", node.EncryptedName);
            Assert.Equal("operator", node.Name);
            Assert.Equal("operator", new SecretNode { EncryptedName = node.EncryptedName }.Name);
            // A node that does not encrypt gives its plain name as EncryptedName.
            Assert.Equal("Hall", area.EncryptedName);
            Assert.Equal("pass word", ISObject.Decrypt(ISObject.Encrypt("pass word", "phrase"), "phrase"));
            Assert.NotEqual("pass word", SafeDecrypt(ISObject.Encrypt("pass word", "phrase"), "other"));
        }

        /// <summary>
        /// A wrong passphrase may throw CryptographicException. Mapping that to null lets the
        /// NotEqual check above pass whether decryption throws or yields other text.
        /// </summary>
        private static string SafeDecrypt(string text, string passphrase)
        {
            try { return ISObject.Decrypt(text, passphrase); }
            catch (System.Security.Cryptography.CryptographicException) { return null; }
        }

        [Fact]
        public void LiteEditionIsModelOneOfStandardOrPartner()
        {
            ISProject project = new ISProject("Site");
            ISArea area = project.AddChild(project, new ISArea());

            Assert.False(area.IsCaldaVanLite);
            // A node outside any project, like a project with no licence, is not Lite.
            Assert.False(new ISArea().IsCaldaVanLite);
            project.License = Licence(LicenseInfoMessage.Brands.Standard, 1);
            Assert.True(area.IsCaldaVanLite);
            project.License = Licence(LicenseInfoMessage.Brands.Partner, 1);
            Assert.True(area.IsCaldaVanLite);
            // Model 2 of Standard, and model 1 of the CaldaVan brand, are not Lite.
            project.License = Licence(LicenseInfoMessage.Brands.Standard, 2);
            Assert.False(area.IsCaldaVanLite);
            project.License = Licence(LicenseInfoMessage.Brands.CaldaVan, 1);
            Assert.False(area.IsCaldaVanLite);
        }
    }
}
