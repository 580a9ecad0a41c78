using System;
using System.IO;
using System.Xml.Linq;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;
using Xunit;
using Device = Camera.Device;
using Family = Camera.Family;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class LanguageTests
    {
        public LanguageTests()
        {
            Lab.Reset();
        }

        [Fact]
        public void ChoosingFrenchRecaptionsRetranslatesStatusesAndOutlivesARestart()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.41", 80, "04"))[0];
            Lab.Search(d);
            // A status with its code is set first, so switching language can be seen retranslating
            // a cell that already holds text.
            Lab.Ui(() => Data.QUpdate(d.Mac, VCol.Status, CText.IDS_ST_TCP_FAIL, Code.IDS_ST_TCP_FAIL));
            try
            {
                // a start without the settings file: the choice is kept all the same
                File.Delete(Lab.SettingFile);
                // The file is gone before the choice is made. The asserts below show the choice
                // gets written anyway.
                LoadSave.OpenXml();
                Lab.Ui(() => CComboBox.Language.SelectedItem = Language.FrFr);
                Assert.Equal("Actualiser", Lab.Ui(() => CButon.Reset.Text));
                Assert.Equal("État", Lab.Ui(() => CDataGridView.View.Columns[VCol.Status].HeaderText));
                Assert.Equal("Échec de la connexion", Lab.Cell(d.Mac, VCol.Status));
                Assert.Equal("fr-FR", XDocument.Load(Lab.SettingFile).Root.Element("LANGUAGE").Attribute("Name").Value);

                // what the next start reads
                Lab.Ui(() => CText.IDC_BT_REFRESH = string.Empty);
                LoadSave.OpenXml();
                // FrFr is at index 3 of this four-item array, so LoadLanguage must return 3.
                Assert.Equal(Array.IndexOf(new[] { Language.CsCz, Language.NlNl, Language.EnUs, Language.FrFr }, Language.FrFr),
                    Lab.Ui(() => LoadSave.LoadLanguage()));
                Assert.Equal("Actualiser", CText.IDC_BT_REFRESH);
            }
            finally
            {
                // English is restored even when an assert failed, since MainWindowTests expects
                // English captions.
                Lab.Ui(() =>
                {
                    CComboBox.Language.SelectedItem = Language.EnUs;
                    DoEvent.EnableSearchTypeChange(CComboBox.Language, EventArgs.Empty);
                });
            }
        }
    }
}
