using System.Linq;
using System.Xml.Linq;
using IP_Utility.Parameter;
using Xunit;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class MainWindowTests
    {
        /// <summary>
        /// This class calls no Reset. It depends on other tests putting the language back.
        /// </summary>
        [Fact]
        public void StartBindsTheWindowInEnglishAndRecordsTheLanguage()
        {
            Lab.Ui(() =>
            {
                Assert.Contains("10.77.0.1 / 255.255.255.0", CComboBox.IpInterface.Items.Cast<string>());
                Assert.Equal(13, CComboBox.Language.Items.Count);
                Assert.Equal(Language.EnUs, CComboBox.Language.SelectedItem);
                Assert.Equal("Refresh", CButon.Reset.Text);
                Assert.Equal("IP Address", CDataGridView.View.Columns[VCol.Ip].HeaderText);
                Assert.Equal(new[] { "Basic search", "Advanced search" }, CComboBox.SearchType.Items.Cast<string>());
                Assert.StartsWith(CText.IDS_UI_TOTAL, CLabel.DeviceTotal.Text);
            });
            var language = XDocument.Load(Lab.SettingFile).Root.Element("LANGUAGE");
            // Start-up records the language even though the fixture wrote an empty SETTING.
            Assert.Equal("en-US", language.Attribute("Name").Value);
        }
    }
}
