/*
 * Checks the SWLC licence helpers and the RepositoryXml model. With no SolidWorks serial on the
 * machine, the licence check throws a fixed message. Serial entry is taken from a console line and
 * from the VarSerialNumber dialog. A RepositoryXml built from a list saves to a file, loads back,
 * and numbers its repositories so they can be found by ident.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using nordaTra;
using nordaTra.Model;
using Xunit;

namespace Tests
{
    public class NordaTraTests
    {
        [Fact]
        public void LicenceCheckRefusesWithoutSolidWorksSerial()
        {
            // No serial exists on the test machine, so the lookup yields null and the check throws
            // a plain Exception.
            Assert.Null(SWLC.GetSolidWorksSerial());
            var e = Assert.Throws<Exception>(() => SWLC.checkValidSolidworksSerialOrThrow());
            Assert.Equal("Solidworks serial number cannot be found on this computer.", e.Message);
        }

        [Fact]
        public void SerialEntry()
        {
            var stdin = Console.In;
            // The console answer comes back as typed, inner space kept and newline dropped.
            Console.SetIn(new StringReader("AB12 CD34\n"));
            try { Assert.Equal("AB12 CD34", SWLC.AskForSerialViaConsole()); }
            finally { Console.SetIn(stdin); }

            string serial = null;
            Exception error = null;
            // Record.Exception keeps the dialog's failure so that the form answer still runs and
            // the error is asserted afterwards.
            FormDriver.Run(() => error = Record.Exception(() => SWLC.ShowSerialDialog(ref serial)), form =>
            {
                Assert.IsType<VarSerialNumber>(form);
                form.Find<TextBox>("serialTb").Text = "AB12";
                form.Find<Button>("okBtn").PerformClick();
            });
            // The serial is encrypted with the CPU id read through WMI, which Mono does not have.
            Assert.NotNull(error);
            // The failed call leaves serial unassigned.
            Assert.Null(serial);
        }

        [Fact]
        public void RepositoryXmlRoundTrip()
        {
            var path = Path.GetTempFileName();
            var xml = new RepositoryXml(new List<Repository> { new Repository { Ident = "git@host:tools" }, new Repository { Ident = "git@host:parts" } });
            // Unique IDs are given in list order starting at 2.
            Assert.Equal(new[] { 2, 3 }, xml.Repositories.List.Repositories.ConvertAll(r => r.UniqueID.Value));
            xml.saveToFile(path);

            Assert.Contains("<Version attribute=\"111\" />", File.ReadAllText(path));
            Assert.Contains("<List attribute=\"2\">", File.ReadAllText(path));
            Assert.Equal("git@host:parts", RepositoryXml.loadFromFile(path).Repositories.List.Repositories[1].Ident);
            // Looking up "parts" in the saved file returns the second repository, ID 3. An unknown
            // ident gives null instead of throwing.
            Assert.Equal(3, RepositoryManager.GetRepositoryByIdent(path, "parts").UniqueID.Value);
            Assert.Null(RepositoryManager.GetRepositoryByIdent(path, "nothing"));
            File.Delete(path);
        }
    }
}
