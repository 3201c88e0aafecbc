/*
 * Runs the XML serializer over sample classes. Writing omits properties that equal their
 * DefaultValue or carry XmlIgnore, and the ContentProperty list's entries become child elements.
 * Reading restores the defaults. The tests also check that numbers ignore the current culture, and
 * that a missing NotEmpty property fails with a line number while a child element can supply one.
 */
using System.Collections.Generic;
using Galbenia.Serialization.Xml;
using Xunit;

namespace Galbenia.Tests.Serialization
{
    public enum XmlLineKind
    {
        Solid,
        Dash
    }

    /// <summary>
    /// XmlTagName names the element Style; the items have no such attribute and are written under
    /// their class name.
    /// </summary>
    [XmlTagName("Style")]
    [ContentProperty("Items")]
    public class XmlStyle
    {
        private readonly List<XmlStyleItem> items = new List<XmlStyleItem>();

        [NotEmpty]
        public string Name { get; set; }

        [DefaultValue(true)]
        public bool Visible { get; set; }

        [DefaultValue("宋体")]
        public string FontName { get; set; }

        [DefaultValue(9d)]
        public double FontSize { get; set; }

        [DefaultValue(XmlLineKind.Solid)]
        public XmlLineKind LineKind { get; set; }

        [XmlIgnore]
        public string Cache { get; set; }

        public List<XmlStyleItem> Items
        {
            get { return items; }
        }
    }

    public class XmlStyleItem
    {
        public string Text { get; set; }

        public int Width { get; set; }
    }

    [XmlTagName("Frame")]
    public class XmlFrame
    {
        [NotEmpty]
        public XmlStyleItem Border { get; set; }
    }

    public class XmlSerializerTests
    {
        [Fact]
        public void WritesOnlyWhatDiffersFromTheDefaultsAndReadsItBack()
        {
            // Visible and FontName match their defaults and Cache is ignored, so none of the three
            // appears in the expected XML.
            XmlStyle style = new XmlStyle { Name = "A4", Visible = true, FontName = "宋体", FontSize = 12, LineKind = XmlLineKind.Dash, Cache = "x" };
            style.Items.Add(new XmlStyleItem { Text = "Title", Width = 80 });
            // This item's Width stays 0, and the expected output shows no Width attribute for it.
            style.Items.Add(new XmlStyleItem { Text = "Total" });

            string xml = new XmlSerializer().Serialize(style);

            Assert.Equal(
                "<Style Name=\"A4\" FontSize=\"12\" LineKind=\"Dash\">\n" +
                "  <XmlStyleItem Text=\"Title\" Width=\"80\" />\n" +
                "  <XmlStyleItem Text=\"Total\" />\n" +
                "</Style>",
                xml.Replace("\r\n", "\n"));

            // Visible and FontName are absent from the XML, yet they read back as true and 宋体,
            // their DefaultValue settings.
            XmlStyle read = new XmlSerializer().Deserialize<XmlStyle>(xml);
            Assert.Equal("A4", read.Name);
            Assert.True(read.Visible);
            Assert.Equal("宋体", read.FontName);
            Assert.Equal(12d, read.FontSize);
            Assert.Equal(XmlLineKind.Dash, read.LineKind);
            Assert.Null(read.Cache);
            Assert.Equal(2, read.Items.Count);
            Assert.Equal(80, read.Items[0].Width);
            Assert.Equal("Total", read.Items[1].Text);

            // Numbers are written and read with a point whatever the current culture.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // German culture formats 10.5 as "10,5", so the asserted "10.5" shows the
                // serializer's own invariant formatting.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                xml = new XmlSerializer().Serialize(new XmlStyle { Name = "A5", FontSize = 10.5 });
                Assert.Contains("FontSize=\"10.5\"", xml);
                Assert.Equal(10.5d, new XmlSerializer().Deserialize<XmlStyle>(xml).FontSize);
            }
            finally
            {
                // The culture is restored in finally so that a failed assert cannot leave de-DE
                // set for later tests.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RejectsAMissingRequiredPropertyWithItsLine()
        {
            XmlSerializerException ex = Assert.Throws<XmlSerializerException>(
                () => new XmlSerializer().Deserialize<XmlStyle>("<Style>\n  <XmlStyleItem Width=\"1\" />\n</Style>"));

            Assert.Equal(1, ex.LineNumber);
            Assert.Contains("Name", ex.Message);

            // A required property may also be given as a child element.
            Assert.Equal("x", new XmlSerializer().Deserialize<XmlFrame>("<Frame>\n  <Border Text=\"x\" />\n</Frame>").Border.Text);
        }
    }
}
