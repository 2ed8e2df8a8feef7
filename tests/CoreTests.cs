using System.Linq;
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
            PSException ex = Assert.Throws<PSException>(() =>
                WebServiceHelper.HandleResult("<Error ID=\"3\" Message=\"gone\" Type=\"NotFound\"/>"));
            Assert.Equal(PSExceptionType.NotFound, ex.ExceptionType);
            Assert.Equal("gone", ex.Message);
            Assert.Equal("plain", Assert.Throws<WebSerivceException>(() =>
                WebServiceHelper.HandleResult("<Error ID=\"1\" Message=\"plain\" Type=\"\"/>")).Message);
            WebServiceHelper.HandleResult("<PSFile Name=\"a.txt\"/>");
            WebServiceHelper.HandleResult("");
        }

        [Fact]
        public void TemplateReadsBackWhatSerializeWrote()
        {
            string xml = new PSPropertyTempLate("PSItem.PSFile.TXT",
                "<PropertyTempLate><Aliases><Alias Language=\"en-US\" Name=\"Text\" Description=\"Text files\" /></Aliases>" +
                "<PropertyCategory Name=\"General\"><Property Name=\"Owner\" PropertyType=\"String\" DefaultValue=\"me\" CanSearch=\"True\" " +
                "WriteToLog=\"False\" ReadLevel=\"Read\" WriteLevel=\"Contributor\" CanDesign=\"True\"><Constrain/></Property>" +
                "<Property Name=\"Pages\" PropertyType=\"Numeric\" DefaultValue=\"1\" CanSearch=\"False\" WriteToLog=\"True\" " +
                "ReadLevel=\"Read\" WriteLevel=\"Contributor\" CanDesign=\"True\"><Constrain/></Property></PropertyCategory></PropertyTempLate>").Serialize();

            PSPropertyTempLate back = PSPropertyTempLate.DeSerialize(xml);

            Assert.Equal("PSItem.PSFile.TXT", back.TemplateType);
            Assert.Equal(new[] { "Owner", "Pages" }, back.GetProperties().Select(p => p.PropertyName));
            Assert.Equal(PSPropertyType.Numeric, back.GetPropertyEntity("Pages").PropertyType);
            Assert.Equal(xml, back.Serialize());
        }
    }
}
