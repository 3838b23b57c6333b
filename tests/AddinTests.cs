/*
 * Runs the add-in end to end against SolidWorks documents that each test writes as XML into a
 * folder of its own. The tests cover registry registration, connecting behind the licence check,
 * the sheet-metal DXF export, barcode rules and their settings form, the about box and the command
 * enable states. Each test builds a fresh TestAddin, opens documents through the Open helper and
 * clicks commands by name. Meanwhile FormDriver.Run answers, in order, the forms and message boxes
 * that each click opens. Settings are shared by the whole process, so a test that depends on
 * barcode rules sets Settings.Default.BarcodeSettings itself before it clicks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using galtaNo;
using galtaNo.Barcode;
using Microsoft.Win32;
using SolidWorks.Interop.swconst;
using Xunit;
using Settings = galtaNo.Properties.Settings;

namespace Tests
{
    public class AddinTests
    {
        /// <summary>
        /// A part with two configurations, a base flange (feature 50), a flat pattern whose parent
        /// is that flange, and one sheet-metal body made by feature 50. The export test expects one
        /// DXF per checked configuration from it.
        /// </summary>
        const string SheetMetalPart = "<Document type=\"Part\"><Configuration name=\"Default\"/><Configuration name=\"Second\"/>" +
            "<Feature name=\"Base-Flange1\" type=\"SMBaseFlange\" id=\"50\" thickness=\"0.002\"/><Feature name=\"Flat-Pattern1\" type=\"FlatPattern\" id=\"51\" parents=\"50\"/>" +
            "<Body name=\"B\" box=\"0 0 0 0.2 0.1 0.002\" sheetMetal=\"true\" features=\"50\"/></Document>";

        /// <summary>
        /// Opens the file through the add-in's own SWInstance, so the add-in's open-document
        /// tracking sees it. The document type is passed as an int, as OpenDoc takes it.
        /// </summary>
        static SW_API.ModelDocument Open(TestAddin addin, string path, swDocumentTypes_e type) => addin.SWInstance.OpenDoc(path, "", (int)type);

        [Fact]
        public void RegisterAndUnregister()
        {
            // Registration writes under HKLM\SOFTWARE\SolidWorks. Remembering whether that key
            // already existed lets the finally block remove the whole tree only when this test
            // created it.
            bool hadSolidWorks = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SolidWorks") != null;
            // Both keys are named by the add-in class's GUID in braces. The HKLM key holds the
            // title and description, and the HKCU key holds the startup value.
            string hklm = @"SOFTWARE\SolidWorks\Addins\{" + typeof(SwAddin).GUID + "}", hkcu = @"Software\SolidWorks\AddInsStartup\{" + typeof(SwAddin).GUID + "}";
            try
            {
                // The registration function is called directly with the type, the way COM
                // registration passes it.
                SwAddin.RegisterFunction(typeof(SwAddin));
                using (var key = Registry.LocalMachine.OpenSubKey(hklm))
                {
                    Assert.Equal("caddy4SW", key.GetValue("Title"));
                    Assert.Equal("SOLIDWORKS Tools by SELDETOR d.o.o.", key.GetValue("Description"));
                }
                // The startup key's default value must be the integer 1.
                Assert.Equal(1, Registry.CurrentUser.OpenSubKey(hkcu).GetValue(null));

                // Unregistering must delete both keys outright, not just clear their values.
                SwAddin.UnregisterFunction(typeof(SwAddin));
                Assert.Null(Registry.LocalMachine.OpenSubKey(hklm));
                Assert.Null(Registry.CurrentUser.OpenSubKey(hkcu));
            }
            finally
            {
                // Passing false makes DeleteSubKeyTree quietly do nothing if the tree is already
                // gone.
                if (!hadSolidWorks)
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\SolidWorks", false);
            }
        }

        [Fact]
        public void ConnectIsRefusedByTheLicenceCheckAndBehindItBuildsTheCommands()
        {
            var part = Docs.Write(Docs.Folder(), "p.SLDPRT", SheetMetalPart);
            // Clearing CurrVersion lets the test see that connecting stores the add-in assembly's
            // version even though the licence check then refuses. An empty SWSerial leaves no
            // serial to find, so the check fails with the message asserted below.
            Settings.Default.CurrVersion = "";
            Settings.Default.SWSerial = "";
            // An empty rule set that the refused connect must leave unchanged.
            Settings.Default.BarcodeSettings = "<BarcodeSettings />";
            string message = null;
            // Console output is captured so that the host's "did not connect" line can be checked.
            // The finally below restores the real console even if the host throws.
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(output);
            // The Host assembly's entry point runs with the part path as its only argument. The
            // single answer closes the first message box and keeps its text.
            try { FormDriver.Run(() => Assembly.Load("Host").EntryPoint.Invoke(null, new object[] { new[] { part } }), FormDriver.Close(text => message = text)); }
            finally { Console.SetOut(stdout); }
            Assert.Equal("Solidworks serial number cannot be found on this computer.", message);
            Assert.Contains("caddy4SW did not connect.", output.ToString());
            Assert.Equal(typeof(SwAddin).Assembly.GetName().Version.ToString(), Settings.Default.CurrVersion);
            Assert.Equal("<BarcodeSettings />", Settings.Default.BarcodeSettings);

            // For the second half, a fresh TestAddin ends up with its command group built, which
            // the following assertions inspect.
            var addin = new TestAddin();
            Open(addin, part, swDocumentTypes_e.swDocPART);
            var manager = addin.App.GetCommandManager(1);
            var group = Assert.Single(manager.Groups);
            Assert.Equal("caddy4SW", group.Title);
            // Command user IDs are 1, 3, 4, 5 and 8 in that order. The next line checks that
            // MainItems enumerates exactly those values, so an enum member without a command, or
            // the reverse, fails here.
            Assert.Equal(new[] { 1, 3, 4, 5, 8 }, group.Items.Select(i => i.UserID));
            Assert.Equal(Enum.GetValues(typeof(MainItems)).Cast<int>(), group.Items.Select(i => i.UserID));
            // One tab per document type, in the order assembly, drawing, part.
            Assert.Equal(new[] { swDocumentTypes_e.swDocASSEMBLY, swDocumentTypes_e.swDocDRAWING, swDocumentTypes_e.swDocPART }.Select(t => (int)t), manager.Tabs.Select(t => t.Type));
            // Every tab has exactly one box, holding every command ID of the group in group order.
            Assert.All(manager.Tabs, t => Assert.Equal(group.Items.Select(i => i.ID), Assert.Single(t.Boxes).CommandIDs));
            // The part opened above is the only tracked document.
            Assert.Single(addin._openDocs);

            // Disconnecting must report success, remove the command group and stop tracking every
            // document.
            Assert.True(addin.DisconnectFromSW());
            Assert.Empty(manager.Groups);
            Assert.Empty(addin._openDocs);
        }

        [Fact]
        public void SheetMetal2DXF()
        {
            var folder = Docs.Folder();
            var part = Docs.Write(folder, "p.SLDPRT", SheetMetalPart);
            // sub.SLDASM uses p.SLDPRT in Default. a.SLDASM uses p.SLDPRT in Second, in Default,
            // and again through sub.SLDASM, so the Default flat pattern is reached twice.
            Docs.Write(folder, "sub.SLDASM", "<Document type=\"Assembly\"><Component name=\"p-1\" path=\"p.SLDPRT\" configuration=\"Default\"/></Document>");
            var asm = Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\"><Configuration name=\"Default\"/><Configuration name=\"Second\"/><Component name=\"p-1\" path=\"p.SLDPRT\" configuration=\"Second\"/>" +
                "<Component name=\"p-2\" path=\"p.SLDPRT\" configuration=\"Default\"/><Component name=\"sub-1\" path=\"sub.SLDASM\" configuration=\"Default\"/></Document>");
            var addin = new TestAddin();
            addin.App.Visible = true;
            string configs = null, progress = null, done = null;
            // Continue is clicked after the answer returns, so that the driver answers the message box it opens.
            Action<Form> export = form => form.BeginInvoke((Action)(() =>
            {
                // The answer runs through BeginInvoke, on the form's own message loop, after the
                // form has finished showing.
                var smf = (SheetMetalForm)form;
                // Records every configuration name, the checked names, and whether the list can be
                // edited, as "items|checked|enabled".
                configs = string.Join(",", smf.configsClb.Items.Cast<string>()) + "|" + string.Join(",", smf.configsClb.CheckedItems.Cast<string>()) + "|" + smf.configsClb.Enabled;
                // Index 1 is Second, so this adds the second configuration to the Default one that
                // starts checked.
                smf.configsClb.SetItemChecked(1, true);
                // The temporary export folder is put inside the test folder; the assertions show
                // it is removed once the export ends.
                smf.TempExportPath = Path.Combine(folder, "tmp");
                smf.Find<Button>("continueBtn").PerformClick();
                // Read after PerformClick returns, so the text holds every line the export wrote.
                progress = smf.progressTb.Text;
                smf.Close();
            }));

            Open(addin, part, swDocumentTypes_e.swDocPART);
            // For a part, two forms appear: the export form, answered by export, and then the
            // completion message box.
            FormDriver.Run(() => addin.Click("PrepareSheetMetalExport"), export, FormDriver.Close(text => done = text));
            Assert.Equal("DXF Export complete!", done);
            // For a part the configuration list is enabled with Default checked. For the assembly
            // below it is filled the same way but disabled.
            Assert.Equal("Default,Second|Default|True", configs);
            Assert.Contains("p.SLDPRT(Second): Flat-Pattern1 successfully exported.", progress);
            // One file per configuration, each name built from the part, configuration and
            // flat-pattern feature names.
            Assert.Equal(new[] { "SheetMetal-p-Default-Flat-Pattern1-2.DXF", "SheetMetal-p-Second-Flat-Pattern1-2.DXF" }, Directory.GetFiles(folder, "*.DXF").Select(Path.GetFileName).OrderBy(n => n));
            Assert.False(Directory.Exists(Path.Combine(folder, "tmp")));

            // The part's files are deleted so that the assembly run's output is checked on its
            // own.
            foreach (var file in Directory.GetFiles(folder, "*.DXF"))
                File.Delete(file);
            Open(addin, asm, swDocumentTypes_e.swDocASSEMBLY);
            FormDriver.Run(() => addin.Click("PrepareSheetMetalExport"), export, FormDriver.Close(text => done = text));
            Assert.Equal("DXF Export complete!", done);
            // Here the list is disabled, yet both configurations are still exported, as the file
            // names below show.
            Assert.Equal("Default,Second|Default|False", configs);
            // The same flat pattern twice (here in the sub-assembly too) keeps one file numbered with the count.
            Assert.Equal(new[] { "SheetMetal-p-Default-Flat-Pattern1-2(2).DXF", "SheetMetal-p-Second-Flat-Pattern1-2.DXF" }, Directory.GetFiles(folder, "*.DXF").Select(Path.GetFileName).OrderBy(n => n));

            // A drawing gets no export form, only the refusal message box.
            Open(addin, Docs.Write(folder, "d.SLDDRW", "<Document type=\"Drawing\"/>"), swDocumentTypes_e.swDocDRAWING);
            FormDriver.Run(() => addin.Click("PrepareSheetMetalExport"), FormDriver.Close(text => done = text));
            Assert.Equal("Opened document is not a part or assembly!", done);
        }

        [Fact]
        public void BarcodeEncode()
        {
            // PartNo is set on the document (P-0) and separately in configurations A (P-1) and B
            // (P-2), so encoding must visit each level.
            var part = Docs.Write(Docs.Folder(), "p.SLDPRT", "<Document type=\"Part\"><CustomProperty name=\"PartNo\" type=\"30\" value=\"P-0\"/>" +
                "<Configuration name=\"A\"><CustomProperty name=\"PartNo\" type=\"30\" value=\"P-1\"/></Configuration>" +
                "<Configuration name=\"B\"><CustomProperty name=\"PartNo\" type=\"30\" value=\"P-2\"/></Configuration></Document>");
            var addin = new TestAddin();
            var doc = Open(addin, part, swDocumentTypes_e.swDocPART);
            string message = null;

            // With no rules, clicking only warns and writes nothing.
            Settings.Default.BarcodeSettings = "<BarcodeSettings />";
            FormDriver.Run(() => addin.Click("RecalculateBarCodes"), FormDriver.Close(text => message = text));
            Assert.Equal("No rules for barcode generation defined! Define the rules in the BarcodeSettings form!", message);

            // One rule copies PartNo into Barcode.
            Settings.Default.BarcodeSettings = new BarcodeSettings { Rules = { new BarcodeRule { FromVariable = "PartNo", ToVariable = "Barcode" } } }.toXml();
            FormDriver.Run(() => addin.Click("RecalculateBarCodes"), FormDriver.Close(text => message = text));
            Assert.Equal("Processed OK.", message);
            // Each value is wrapped in asterisks at document level (the empty configuration name)
            // and in each configuration, e.g. P-1 in A becomes *P-1*.
            Assert.Equal(new[] { "*P-0*", "*P-1*", "*P-2*" }, new[] { "", "A", "B" }.Select(c => doc.GetCustomPropertyManager(c).GetValue("Barcode")));
        }

        [Fact]
        public void BarcodeSettingsFormSavesTheRulesThatBarcodeEncodeUses()
        {
            var part = Docs.Write(Docs.Folder(), "p.SLDPRT", "<Document type=\"Part\"><CustomProperty name=\"PartNo\" type=\"30\" value=\"P-0\"/>" +
                "<CustomProperty name=\"Order\" type=\"30\" value=\"77\"/></Document>");
            var addin = new TestAddin();
            var doc = Open(addin, part, swDocumentTypes_e.swDocPART);
            // The saved rule must appear as the grid's first row when the form opens.
            Settings.Default.BarcodeSettings = new BarcodeSettings { Rules = { new BarcodeRule { FromVariable = "PartNo", ToVariable = "Barcode" } } }.toXml();

            FormDriver.Run(() => addin.Click("ShowBarcodeSettings"), form =>
            {
                var grid = form.Find<DataGridView>("rulesDgv");
                Assert.Equal("PartNo", grid.Rows[0].Cells[0].Value);
                // The new row holds source and target variable, in the grid's column order.
                grid.Rows.Add("Order", "OrderBarcode");
                form.Find<Button>("saveBtn").PerformClick();
            });
            // Saving writes the rules in grid order, the seeded rule first.
            Assert.Equal(new[] { "PartNo>Barcode", "Order>OrderBarcode" }, BarcodeSettings.fromXml(Settings.Default.BarcodeSettings).Rules.Select(r => r.FromVariable + ">" + r.ToVariable));

            // Recalculation reads the rules just saved, so the added rule turns Order's 77 into
            // *77*.
            FormDriver.Run(() => addin.Click("RecalculateBarCodes"), FormDriver.Close());
            Assert.Equal("*77*", doc.GetCustomPropertyManager("").GetValue("OrderBarcode"));
        }

        [Fact]
        public void About()
        {
            var addin = new TestAddin();
            string text = null;
            FormDriver.Run(() => addin.Click("ShowAboutForm"), form =>
            {
                text = form.Text + "|" + form.Find<Label>("aboutLbl").Text;
                form.Close();
            });
            // Both the window title and the label start with the add-in name, and the label
            // carries the assembly version.
            Assert.StartsWith("About caddy4SW|caddy4SW " + typeof(SwAddin).Assembly.GetName().Version, text);
        }

        [Fact]
        public void EnableStates()
        {
            var folder = Docs.Folder();
            var addin = new TestAddin();
            // Returns the three enable values in a fixed order: model command, sheet-metal export,
            // barcode.
            Func<int[]> states = () => new[] { addin.EnableModelCommand(), addin.EnableSheetMetalV2(), addin.EnableCalculateBarcode() };
            // With no document every command is disabled, and clicking one returns false.
            Assert.Equal(new[] { 0, 0, 0 }, states());
            Assert.False(addin.Click("RecalculateBarCodes"));
            Open(addin, Docs.Write(folder, "d.SLDDRW", "<Document type=\"Drawing\"/>"), swDocumentTypes_e.swDocDRAWING);
            // A drawing enables the model and barcode commands but not sheet-metal export.
            Assert.Equal(new[] { 1, 0, 1 }, states());
            Open(addin, Docs.Write(folder, "a.SLDASM", "<Document type=\"Assembly\"/>"), swDocumentTypes_e.swDocASSEMBLY);
            // An assembly enables all three, and the other commands checked next.
            Assert.Equal(new[] { 1, 1, 1 }, states());
            Assert.Equal(new[] { 1, 1, 1 }, new[] { addin.EnableShowBarcodeSettings(), addin.EnableExportSimulations(), addin.EnableUpdateDesignTables() });
        }
    }
}
