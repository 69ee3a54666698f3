/*
 * Exercises the UI framework against the fixture types and an empty install folder. It covers
 * string tables gathered from layout labels, then merged and copied, and property page lookup by
 * path, first as a file and then as an embedded resource. It also covers language and resolution
 * folders, dotted property paths, and the rule attributes behind combos, limits, callbacks, sort
 * order and the server-based flag. The install folder is shared, so the tests that write into it
 * use culture folders of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Xunit;

namespace CaldaVan.UIFramework.Tests
{
    public class UIFrameworkTests
    {
        /// <summary>
        /// Reading Root runs TestInstall's static setup before any page lookup, so ProductInfo
        /// points at the fresh folder.
        /// </summary>
        private readonly string root = TestInstall.Root;

        [Fact]
        public void StringTableCollectsLayoutLabelsAndCopies()
        {
            UIStringTable table = new UIStringTable();
            // Only [Layout] types contribute labels, so Unlaid's HIDDEN label is absent.
            table.LoadDefaults(typeof(ResourcePage).Assembly);
            Assert.Equal("Name", table["NAME"]);
            Assert.Equal("Mode", table["MODE"]);
            Assert.False(table.ContainsKey("HIDDEN"));

            UIStringTable copy = table.DeepCopy();
            copy["NAME"] = "Nom";
            Assert.Equal("Name", table["NAME"]);
        }

        [Fact]
        public void StringTableMergeAcceptsSameTextAndRefusesOther()
        {
            UIStringTable table = new UIStringTable();
            table.Add("NAME", "Name");
            UIStringTable other = new UIStringTable();
            other.Add("NAME", "Name");
            other.Add("MODE", "Mode");
            // Merging adds new keys and accepts a key whose text matches the existing entry.
            table.Add(other);
            Assert.Equal("Mode", table["MODE"]);

            UIStringTable clash = new UIStringTable();
            clash.Add("NAME", "Nom");
            // The same key with different text throws instead of overwriting.
            Assert.Throws<ArgumentException>(() => table.Add(clash));
        }

        [Fact]
        public void PropertyPageIsFoundAsFileFirstThenAsResource()
        {
            // With no culture or resolution given, the path joins the install root, Property
            // Pages, en-us and Default. The file name is the type's full name without its leading
            // CaldaVan segment.
            Assert.Equal(Path.Combine(root, "Property Pages", "en-us", "Default", "UIFramework.Tests.ResourcePage.xml"),
                UIPropertyPage.Filename(typeof(ResourcePage)));

            // The install folder is empty, so these controls come from the page embedded in the
            // assembly.
            Assert.True(UIPropertyPage.PropertyPageExists(typeof(ResourcePage)));
            Assert.Equal(new[] { "Name", "Inner.Level" }, UIPropertyPage.LoadPropertyPage(typeof(ResourcePage)).Controls.Select(c => c.PropertyName));

            string file = UIPropertyPage.Filename(typeof(ResourcePage), "fr-fr");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            UIMasterControl filePage = new UIMasterControl();
            filePage.Controls.Add(new UIControl { PropertyName = "Mode", UIControlType = UIControlType.ComboBox });
            using (FileStream stream = File.Create(file))
                new XmlSerializer(typeof(UIMasterControl)).Serialize(stream, filePage);
            // Once a file exists for fr-fr it wins over the resource, and its single Mode control
            // comes back.
            Assert.Equal(UIControlType.ComboBox, UIPropertyPage.LoadPropertyPage(typeof(ResourcePage), "fr-fr").Controls.Single().UIControlType);

            Assert.False(UIPropertyPage.PropertyPageExists(typeof(Unlaid)));
            // A type with neither a file nor a resource gets false and null.
            Assert.Null(UIPropertyPage.LoadPropertyPage(typeof(Unlaid)));
        }

        [Fact]
        public void LanguagesAndResolutionsLoadAndCreateFolders()
        {
            new LanguagesList().New("de-de");
            LanguagesList languages = new LanguagesList();
            languages.Load();
            Assert.Contains("de-de", languages);

            ScreenResolutionsList resolutions = new ScreenResolutionsList();
            resolutions.Load("de-de");
            // Creating a language also creates its Default resolution folder, which Load then
            // lists.
            Assert.Equal(new[] { "Default" }, resolutions);
            resolutions.New("800x600");
            Assert.True(Directory.Exists(Path.Combine(root, "Property Pages", "de-de", "800x600")));

            // Loading resolutions for a language with no folder throws rather than returning an
            // empty list.
            Assert.Throws<DirectoryNotFoundException>(() => resolutions.Load("xx-xx"));
        }

        [Fact]
        public void PropertyDataWalksDottedPathAndSetsBytes()
        {
            // Index 1 is the Inner.Level control of the embedded page.
            UIControl control = UIPropertyPage.LoadPropertyPage(typeof(ResourcePage)).Controls[1];
            ResourcePage page = new ResourcePage { Inner = new Inner() };
            PropertyData data = new PropertyData(control, page);
            // Inner must already be set, because the path walks through it. The int 7 is stored as
            // a byte.
            data.SetValue(page, 7);
            Assert.Equal((byte)7, page.Inner.Level);
            Assert.Equal((byte)7, data.GetValue(page));
        }

        [Fact]
        public void ValidateAndParseMethodAreFoundByReflection()
        {
            List<PropertyError> errors = UIFrameworkHelpers.Validate(new ResourcePage());
            Assert.Equal("Name", errors.Single().Property.Name);
            Assert.Null(UIFrameworkHelpers.Validate(new Inner()));

            Assert.Equal(42, UIFrameworkHelpers.GetParseMethod(typeof(int)).Invoke(null, new object[] { "42" }));
            // int has a static Parse taking a string. Inner has none, so the result is null.
            Assert.Null(UIFrameworkHelpers.GetParseMethod(typeof(Inner)));
        }

        [Fact]
        public void RulesGiveCombosLimitsCallbacksAndSortOrder()
        {
            PropertyInfo mode = typeof(ResourcePage).GetProperty("Mode");
            ResourcePage page = new ResourcePage();
            List<ComboItem> values;
            // Mode has no combo rule and the page has no GetComboValues, so the enum names are
            // used and tagged ComboValue.
            Assert.Equal(UIRuleType.ComboValue, RuleTypeAttribute.GetComboValues(new UIStringTable(), mode, page, out values));
            Assert.Equal(new[] { "Off", "On", "Auto" }, values.Select(v => v.Name));
            Assert.Equal(2, RuleTypeAttribute.GetSelectedIndex(UIRuleType.ComboValue, values, Mode.Auto));
            Assert.Equal(1, RuleTypeAttribute.MinValue(mode));
            Assert.Equal(9, RuleTypeAttribute.MaxValue(mode));

            RuleTypeAttribute.InvokeOnChangedRules(mode, page, Mode.On);
            RuleTypeAttribute.InvokeOnSelectionChangedRules(mode, page, Mode.Off, Mode.On);
            // The callbacks run in call order, and each value is written through string
            // concatenation.
            Assert.Equal("changed On;selected Off>On;", page.Log);

            // Properties are ordered by Sort value 0, 1, 2, not by declaration order.
            Assert.Equal(new[] { "Mode", "Name", "Inner" }, RuleTypeAttribute.GetSortedProperties(typeof(ResourcePage)).Select(p => p.Name));
        }

        [Fact]
        public void ObjectComboOfAnotherTypeSelectsByValue()
        {
            PropertyInfo mode = typeof(ListedModes).GetProperty("Mode");
            List<ComboItem> values;
            UIRuleType comboType = RuleTypeAttribute.GetComboValues(new UIStringTable(), mode, new ListedModes(), out values);
            Assert.Equal(UIRuleType.List, comboType);
            // Selection matches by value, so the enum Mode.On finds the item holding (int)On at
            // index 1.
            Assert.Equal(1, RuleTypeAttribute.GetSelectedIndex(comboType, values, Mode.On));
        }

        [Fact]
        public void ServerBasedIsReadOnAnyRule()
        {
            Assert.True(RuleTypeAttribute.IsServerBased(typeof(ResourcePage).GetProperty("Inner")));
            // Inner's flag sits on its ColumnWidth rule, and none of Mode's rules sets it.
            Assert.False(RuleTypeAttribute.IsServerBased(typeof(ResourcePage).GetProperty("Mode")));
        }
    }
}
