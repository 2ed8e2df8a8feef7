/*
 * Checks two pieces of client code that need no server: turning raw reply strings into exceptions,
 * and round-tripping property templates through their XML form. The template test parses XML full
 * of escaped characters, serializes the result, parses that output again and compares field by
 * field and then text against text, so an escape that is lost or doubled shows up. It also
 * switches the thread culture between writing and reading dated template XML, so a
 * culture-dependent date format would break the equality.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using DormeMex.ClientLibrary.Property;
using DormeMex.Common;
using Xunit;

namespace DormeMex.ClientLibrary.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ServerErrorRepliesBecomeExceptions()
        {
            // An Error element with a non-empty Type becomes a PSException whose ExceptionType
            // comes from that attribute and whose Message is the Message attribute; an empty Type
            // yields the plainer WebSerivceException instead.
            PSException ex = Assert.Throws<PSException>(() =>
                WebServiceHelper.HandleResult("<Error ID=\"3\" Message=\"gone\" Type=\"NotFound\"/>"));
            Assert.Equal(PSExceptionType.NotFound, ex.ExceptionType);
            Assert.Equal("gone", ex.Message);
            Assert.Equal("plain", Assert.Throws<WebSerivceException>(() =>
                WebServiceHelper.HandleResult("<Error ID=\"1\" Message=\"plain\" Type=\"\"/>")).Message);
            // A reply that is not an Error element, and the empty string, must pass without
            // throwing.
            WebServiceHelper.HandleResult("<PSFile Name=\"a.txt\"/>");
            WebServiceHelper.HandleResult("");
        }

        [Fact]
        public void TemplateReadsBackWhatSerializeWrote()
        {
            // The source escapes ampersands, quotes, angle brackets and an apostrophe, so the
            // checks below prove they are decoded on read and encoded again on write.
            string xml = new PSPropertyTempLate("PSItem.PSFile.TXT",
                "<PropertyTempLate><Aliases><Alias Language=\"en-US\" Name=\"Text\" Description=\"Text &amp; &quot;plain&quot; files\" /></Aliases>" +
                "<PropertyCategory Name=\"General &lt;&amp;&gt;\"><Property Name=\"Owner&apos;s\" PropertyType=\"String\" DefaultValue=\"me &amp; you\" CanSearch=\"True\" " +
                "WriteToLog=\"False\" ReadLevel=\"Read\" WriteLevel=\"Contributor\" CanDesign=\"True\"><Constrain/></Property>" +
                "<Property Name=\"Pages\" PropertyType=\"Numeric\" DefaultValue=\"1\" CanSearch=\"False\" WriteToLog=\"True\" " +
                "ReadLevel=\"Read\" WriteLevel=\"Contributor\" CanDesign=\"True\"><Constrain/></Property></PropertyCategory></PropertyTempLate>").Serialize();

            PSPropertyTempLate back = PSPropertyTempLate.DeSerialize(xml);

            Assert.Equal("PSItem.PSFile.TXT", back.TemplateType);
            Assert.Equal(new[] { "Owner's", "Pages" }, back.GetProperties().Select(p => p.PropertyName));
            Assert.Equal("General <&>", back.Categorys[0].CategoryName);
            Assert.Equal("me & you", back.GetPropertyEntity("Owner's").DefaultValue);
            Assert.Equal("Text & \"plain\" files", back.Aliases["en-US"].Description);
            Assert.Equal(PSPropertyType.Numeric, back.GetPropertyEntity("Pages").PropertyType);
            // Serializing the parsed copy must give back exactly the same string, so the output is
            // stable across a second round trip.
            Assert.Equal(xml, back.Serialize());
            // The expected query XML holds only the operator, property name and type; the
            // QueryString value does not appear in it.
            Assert.Equal("<Query LogicalOperator=\"Or\" PropertyName=\"Pages\" ProperytType=\"Numeric\" />", new PSPropertyQueryItem
                { LogicalOperator = PropertyQueryLogicalOperatorType.Or, QueryProperty = back.GetPropertyEntity("Pages"), QueryString = "2" }.ToXml());

            // The culture is saved here and restored in finally so the switch cannot leak into
            // other tests on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                string dated = PSPropertyTempLate.DeSerialize("<TempLate ID=\"1\" Type=\"PSItem\" Creator=\"a\" Modifier=\"a\" " +
                    "Create=\"2011-01-26T09:00:00\" Modify=\"2011-01-26T09:00:00\"><PropertyTempLate/></TempLate>").Serialize();
                // en-US and de-DE format dates differently, so reading under one culture what was
                // written under the other must still give identical text.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(dated, PSPropertyTempLate.DeSerialize(dated).Serialize());
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
