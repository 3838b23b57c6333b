/*
 * Implements a SolidWorks add-in. On connect it migrates stored settings when the assembly version
 * rises and validates a serial key. It then registers itself as the callback target and builds one
 * command group plus command tabs, whose buttons call methods of this class by name. The command
 * callbacks export sheet-metal flat patterns to DXF, walking assembly component trees recursively
 * and renaming files on name clashes. They also draw 3D bounding-box sketches whose lengths go
 * into custom properties, and recompute barcode properties from user rules stored as XML in
 * settings. Further methods split a part's bodies into separate part files with images, list
 * simulation studies, and push Excel parameters into design tables. The progress counter, progress
 * bar and exported-file dictionary are passed by ref through the export recursion, so every level
 * updates the same values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using SolidWorksTools;
using SW_API.Addin;
using Microsoft.Win32;
using SW_API;
using System.IO;
using UserProgressBar = SW_API.ProgressBar;


namespace galtaNo
{
    /// <summary>
    /// Summary description for SWAddin.
    /// </summary>
    [Guid("48C0A6CF-5A31-4918-B915-1F0ECF1A2FAD")]
    [ComVisible(true)]
    [SwAddin(
        Description = "SOLIDWORKS Tools by SELDETOR d.o.o.",
        Title = "caddy4SW",
        LoadAtStartup = true
        )]
    public class SwAddin : SW_API.Addin.AddIn, ISwAddin
    {
        #region Local Variables

        /// <summary>
        /// One group ID is used for the registry lookup in AddCommandMgr, for CreateCommandGroup
        /// and for RemoveCommandGroup in RemoveCommandMgr, so all three uses must keep the same
        /// value.
        /// </summary>
        public const int mainCmdGroupID = 5;

        /// <summary>
        /// Created anew on each AddCommandMgr call; it extracts the embedded icon to a file whose
        /// path feeds both icon lists of the command group.
        /// </summary>
        private SW_API.Addin.BitmapHandler _bmpHandler;

        #endregion

        #region Addin Registration
        /// <summary>
        ///     Function to register to Solidworks.
        /// </summary>
        /// <param name="t"></param>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            #region Get Custom Attribute: SwAddinAttribute
            // COM registration hook that hands the type to the base-class registration together
            // with this class. Both catch blocks write to the console, show a message box and
            // swallow the exception, so the hook returns normally even when registration failed.
            try
            {
                SW_API.Addin.AddIn.RegisterFunctionBase(t, typeof(SwAddin));
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine("There was a problem registering this dll: SWattr is null. \n\"" + ex.Message + "\"");
                MessageBox.Show("There was a problem registering this dll: SWattr is null.\n\"" + ex.Message + "\"");
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                MessageBox.Show("There was a problem registering the function: \n\"" + e.Message + "\"");
            }

            #endregion Get Custom Attribute: SwAddinAttribute
        }
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            // Mirror of RegisterFunction for unregistration; every exception is reported the same
            // two ways and swallowed.
            try
            {
                SW_API.Addin.AddIn.UnregisterFunctionBase(t);
            }
            catch (NullReferenceException ex)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + ex.Message);
                MessageBox.Show("There was a problem unregistering this dll: \n\"" + ex.Message + "\"");
            }
            catch (System.Exception e)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + e.Message);
                MessageBox.Show("There was a problem unregistering this dll: \n\"" + e.Message + "\"");
            }
        }


        #endregion

        #region ISwAddin Implementation

        /// <summary>
        /// Parameterless constructor needed for COM creation; all setup is deferred to ConnectToSW.
        /// </summary>
        public SwAddin()
        {
        }

        /// <summary>
        /// Load entry point. Returning false reports a failed load. The steps run in a fixed order:
        /// settings migration, serial check, base initialisation, callback registration, event
        /// hookup, then UI creation. An exception at any step skips the remaining steps and shows
        /// its message.
        /// </summary>
        public bool ConnectToSW(object ThisSW, int cookie)
        {
            try
            {
                // update settings if version has changed
                var lastVersion = new Version(string.IsNullOrEmpty(Properties.Settings.Default.CurrVersion) ? "0.0.0.0": Properties.Settings.Default.CurrVersion);
                var currVersion = typeof(SwAddin).Assembly.GetName().Version;
                if (currVersion.CompareTo(lastVersion) > 0)
                {
                    // BarcodeSettings is read out before Reset and written back after it, so user
                    // barcode rules survive an upgrade while every other setting returns to its
                    // default. CurrVersion is stored so the reset runs once per new version.
                    string bcSettings = Properties.Settings.Default.BarcodeSettings;
                    Properties.Settings.Default.Reset();
                    Properties.Settings.Default.CurrVersion = currVersion.ToString();
                    Properties.Settings.Default.BarcodeSettings = bcSettings;
                    Properties.Settings.Default.Save();
                }
                // test for the correct sw serial key
                var redSerialKey = nordaTra.SWLC.checkValidSolidworksSerialOrThrow(Properties.Settings.Default.SWSerial);
                // set the correct sw serial key
                Properties.Settings.Default.SWSerial = redSerialKey;
                // The key returned by the check replaces the stored SWSerial before saving. An
                // exception from the check goes to the catch, which fails the load before any UI
                // is built.
                Properties.Settings.Default.Save();

                // Runs before SetAddinCallbackInfo and AddCommandMgr, which rely on base-class
                // members such as SWInstance and CmdMgr.
                base.initAddin(ThisSW, cookie);

                // Registers this object as the callback target. The callback and enable method
                // names passed as strings to AddCommandItem are looked up on it, so renaming a
                // method such as PrepareSheetMetalExport requires changing the matching string
                // too.
                SWInstance.SetAddinCallbackInfo(this, cookie);

                //Setup callbacks
                AttachEventHandlers();

                // The command group and tabs are built last, only after callbacks and events are
                // in place.
                AddCommandMgr();

                return true;
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Teardown runs in reverse of connect: UI first, then event handlers.
        /// </summary>
        public bool DisconnectFromSW()
        {
            RemoveCommandMgr();

            DetachEventHandlers();
            // Two collect-and-finalize rounds, so objects that only become unreachable when other
            // finalizers run are also finalized, and COM wrappers held by the add-in release their
            // objects before unload.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            
            return true;
        }

        #endregion ISwAddin Implementation

        #region UI Methods

        /// <summary>
        /// Builds the command group and one tab per document type. Registry data from an earlier
        /// load decides whether the stored layout may be reused. When the stored command IDs differ
        /// from the MainItems enum, the group ignores the previous state and the tabs are
        /// recreated.
        /// </summary>
        public void AddCommandMgr()
        {
            System.Reflection.Assembly thisAssembly;
            string title = "caddy4SW";
            string iconTitle = "caddy4SW";
            thisAssembly = System.Reflection.Assembly.GetAssembly(this.GetType());

            bool ignorePreviousVersion = false;
            int[] storedIDs;
            // storedIDs is only read when GroupDataFound is true, because the && below
            // short-circuits.
            bool GroupDataFound = CmdMgr.GetGroupDataFromRegistry(mainCmdGroupID, out storedIDs);
            int[] commandIDs = Enum.GetValues(typeof(MainItems)) as int[];

            //Check that the stored IDs match the enum for the current addin version
            if (GroupDataFound && !CompareIDs(storedIDs, commandIDs))
            {
                // Example: stored {1,2,3,4} against enum values {1,2,3,4,5} differ.
                // CreateCommandGroup then gets ignorePreviousVersion = true, and the tab loop
                // below takes the removal path.
                ignorePreviousVersion = true;
            }
            
            int cmdGroupID = mainCmdGroupID;

            CommandGroup cmdGroup = CmdMgr.CreateCommandGroup(cmdGroupID, title, iconTitle, title, ignorePreviousVersion, -1);
            // The group is shown for assembly documents only, while the loop below still adds tabs
            // for assembly, drawing and part documents.
            cmdGroup.ShowInDocumentType = (int)swDocTemplateTypes_e.swDocTemplateTypeASSEMBLY;


            string[] bitmapList;
            string path;
            
            _bmpHandler = new BitmapHandler();

            // The PNG is an embedded resource addressed by namespace and file name. The handler
            // writes it out and returns its path, and this one-file list serves both IconList and
            // MainIconList.
            path = _bmpHandler.CreateFileFromResourceBitmap("galtaNo.caddy4sw96.png", thisAssembly);
            bitmapList = new string[] { path };

            cmdGroup.IconList = bitmapList;
            cmdGroup.MainIconList = bitmapList;
            
            // Value 3 combines the menu-item flag (1) and the toolbar-item flag (2) of the
            // SolidWorks command item type, so each command appears in both the menu and the
            // toolbar.
            int addinToolbarIndex = 3;
            

            // Each item is appended with position -1 and given its callback method name. The
            // returned index is turned into a command ID for the tab further down.
            int cmdIndex0 = cmdGroup.AddCommandItem("SheetMetal2DXF", -1, "Export flattened sheet metal drawings", "SheetMetal2DXF", (int)MainItems.ExportSheetMetal2DXF, "PrepareSheetMetalExport", "", 1, addinToolbarIndex);
            int cmdIndex1 = cmdGroup.AddCommandItem("Bounding Box", -1, "Draw 3D sketch of bounding box and save dimensions", "Bounding Box", (int)MainItems.BoundingBox, "CalculateBoundingBox", "", 3, addinToolbarIndex);
            // Only the two barcode items name enable methods; an empty string registers no enable
            // method for an item.
            int cmdIndex2 = cmdGroup.AddCommandItem("BarcodeEncode", -1, "Calculates barcode for current document based on rules defined by user.", "BarcodeEncode", (int)MainItems.BarcodeEncode, "RecalculateBarCodes", "EnableCalculateBarcode", 4, addinToolbarIndex);
            int cmdIndex3 = cmdGroup.AddCommandItem("BarcodeSettings", -1, "Display settings form for barcode", "BarcodeSettings", (int)MainItems.BarcodeSettings, "ShowBarcodeSettings", "EnableShowBarcodeSettings", 5, addinToolbarIndex);
            int cmdIndex4 = cmdGroup.AddCommandItem("About", -1, "Display information about caddy4sw addin for Solidworks", "About", (int)MainItems.About, "ShowAboutForm", "", 8, addinToolbarIndex);
            cmdGroup.AddMenuItemSpacer(-1);

            cmdGroup.HasToolbar = true;
            cmdGroup.HasMenu = true;
            // Items and the HasToolbar/HasMenu flags are all set before Activate creates the group
            // in SolidWorks.
            cmdGroup.Activate();

            //===============TAB=================

            //Check if CommandTabs already exist for each document type
            foreach (DocumentTypes docType in
                new[] {
                    DocumentTypes.Assembly,
                    DocumentTypes.Drawing,
                    DocumentTypes.Part
                })
            {
                // Looks up an existing tab for this document type by its title; null means none
                // exists yet.
                CommandTab tab = CmdMgr.GetCommandTab(docType, title);

                //Remove tabs if there is a command mismatch
                if (tab != null && !GroupDataFound || ignorePreviousVersion)
                {
                    bool tabCleanup = CmdMgr.RemoveCommandTab(tab);
                    tab = null;
                }

                // A tab kept from a previous session with matching IDs is left as it is.
                if (tab == null)
                {
                    tab = CmdMgr.AddCommandTab(docType, title);

                    // Both arrays are sized to the enum member count. Slots 0 to 4 take the five
                    // items added above, in the same order, each with horizontal text.
                    int[] cmdIDs0 = new int[Enum.GetNames(typeof(MainItems)).Length];
                    int[] textDisplayStyles0 = new int[Enum.GetNames(typeof(MainItems)).Length];
                    CommandTabBox cmdBox0 = tab.AddCommandTabBox();
                    
                    // GetCommandID converts the index returned by AddCommandItem into the command
                    // ID the tab box expects; the two values are not interchangeable.
                    cmdIDs0[0] = cmdGroup.GetCommandID(cmdIndex0);
                    textDisplayStyles0[0] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;

                    cmdIDs0[1] = cmdGroup.GetCommandID(cmdIndex1);
                    textDisplayStyles0[1] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;

                    cmdIDs0[2] = cmdGroup.GetCommandID(cmdIndex2);
                    textDisplayStyles0[2] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;

                    cmdIDs0[3] = cmdGroup.GetCommandID(cmdIndex3);
                    textDisplayStyles0[3] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;

                    cmdIDs0[4] = cmdGroup.GetCommandID(cmdIndex4);
                    textDisplayStyles0[4] = (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextHorizontal;

                    cmdBox0.AddCommands(cmdIDs0, textDisplayStyles0);
                }
            }

            thisAssembly = null;
        }

        /// <summary>
        /// Removes only the group with mainCmdGroupID. No tab is removed here, so tabs persist to
        /// the next load, where AddCommandMgr keeps or rebuilds them.
        /// </summary>
        public void RemoveCommandMgr()
        {
            CmdMgr.RemoveCommandGroup(mainCmdGroupID);
        }

        /// <summary>
        /// Order-insensitive comparison, counting duplicates. Sorting works on list copies, so the
        /// input arrays are unchanged. Examples: {3,1,2} against {1,2,3} gives true. {1,1,2}
        /// against {1,2,2} gives false at index 1. Lengths 2 and 3 give false without entering the
        /// loop.
        /// </summary>
        public bool CompareIDs(int[] storedIDs, int[] addinIDs)
        {
            List<int> storedList = new List<int>(storedIDs);
            List<int> addinList = new List<int>(addinIDs);

            addinList.Sort();
            storedList.Sort();

            if (addinList.Count != storedList.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < addinList.Count; i++)
                {
                    if (addinList[i] != storedList[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the About form modally; the callback returns when the form closes.
        /// </summary>
        public void ShowAboutForm()
        {
            var about = new About();
            about.ShowDialog();
        }

        #endregion

        #region SheetMetal2DXF

        /// <summary>
        /// Characters stripped from generated file and folder names, including the typographic
        /// closing double quote as well as the plain one.
        /// </summary>
        private string[] ilegalChars = new string[] { "/", "?", "<", ">", "\\", ":", "*", "|", "”", "\"" };

        /// <summary>
        /// Remove all illegal file name characters from given string.
        /// </summary>
        public string removeIlegalChars(string str)
        {
            // Each entry is removed everywhere, in turn. For example "Bracket: A/B" becomes
            // "Bracket AB". The result can be empty, and a null input throws at the first Replace.
            foreach (string ilegalChar in ilegalChars)
            {
                str = str.Replace(ilegalChar, "");
            }
            return str;
        }

        /// <summary>
        /// Open modal form with button to set TempExportPath.<br />
        /// Export last flat pattern of current document (part) or all flat patterns of assembly components (assembly).<br />
        /// Export procedure is started after pressing continue button (<see cref="RunSheetMetalExport"/>).<br />
        /// Exported flat patterns are available in TempExportPath directory after the procedure is finished.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        public void PrepareSheetMetalExport()
        {
            // The active document decides the mode: parts and assemblies open the form with this
            // add-in and the part flag, and any other document type gets an error box.
            var swModel = SWInstance.GetActiveDocument();
            if (swModel.IsPart || swModel.IsAssembly)
            {
                SheetMetalForm smf = new SheetMetalForm(this, swModel.IsPart);
                var configList = swModel.GetConfigurationNames();
                // Every configuration is listed. Only the active one is pre-checked, and index i
                // matches the item just added, so SetItemChecked marks the right entry.
                for(var i = 0; i < configList.Length; i++)
                {
                    smf.configsClb.Items.Add(configList[i]);
                    if(swModel.GetActiveConfiguration().Name == configList[i])
                    {
                        smf.configsClb.SetItemChecked(i, true);
                    }

                }
                // The configuration list is editable only for parts. The assembly path in
                // RunSheetMetalExport reads the active configuration itself.
                smf.configsClb.Enabled = swModel.IsPart;
                smf.ShowDialog();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Opened document is not a part or assembly!", "SELDETOR Tools - Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sheet metal part / assembly flat pattern exporter.<br />
        /// Exports last flat pattern of parts / the last flat pattern of each part in assembly.<br />
        /// If export fails (e.g. part is not sheet metal or doesn't have flat pattern),
        /// it shows a message containing the reason for the failure.<br />
        /// If there is a file name conflict e.g. two parts have the same flat pattern,
        /// the exported flat pattern gets an index value at the end of its name.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        public void RunSheetMetalExport(string[] selectedConfigs, SheetMetalForm smf)
        {
            // One dictionary serves the whole run, so name clashes are detected across different
            // parts and configurations exported together.
            Dictionary<string, int> exportedFiles = new Dictionary<string, int>();

            ModelDocument swModel = SWInstance.GetActiveDocument();
            // The destination is the folder of the active document. Files are first produced in
            // TempExportPath and moved here at the end.
            var startupPath = System.IO.Path.GetDirectoryName(swModel.PathName);

            //Setup UserProgressBar
            UserProgressBar swProgressBar = this.GetUserProgressBar();
            int progress = 0;

            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // already exists.
            System.IO.Directory.CreateDirectory(smf.TempExportPath);

            try
            {
                if (smf.IsPart)
                {
                    // For a part, the bar range equals the number of selected configurations, and
                    // each exported flat pattern advances it by one.
                    swProgressBar.Start(0, (selectedConfigs.Length), "SheetMetal2DXF...");
                    ExportPartFlatPattern(swModel, selectedConfigs, smf, ref progress, ref swProgressBar, ref exportedFiles);
                }
                else
                {
                    //Converts ModelDoc to AssemblyDoc
                    AssemblyDocument swAssm = swModel as AssemblyDocument;

                    //Get the root assembly
                    Configuration swRootConfig = swModel.GetActiveConfiguration();
                    //Update Progress
                    swProgressBar.Start(0, swAssm.GetComponentCount(false), "SheetMetal2DXF...");
                    // For an assembly, the bar range is GetComponentCount(false). The recursion
                    // starts at the root component of the active configuration and carries that
                    // configuration's name.
                    ExportAssemblyFlatPattern(swRootConfig.GetRootComponent(), swRootConfig.Name, smf, ref progress, ref swProgressBar, ref exportedFiles);
                }

                // Move phase: each file in the temp folder is moved to the document folder. If a
                // file of the same name already exists there, the clash is reported and the temp
                // file stays behind, to be deleted below.
                foreach (var fileName in System.IO.Directory.GetFiles(smf.TempExportPath))
                {
                    var fileDestination = System.IO.Path.Combine(startupPath, System.IO.Path.GetFileName(fileName));
                    if (System.IO.File.Exists(fileDestination))
                    {
                        MessageBox.Show($"{fileDestination} already exists. Skipping.");
                        continue;
                    }
                    System.IO.File.Move(fileName, fileDestination);
                }

                MessageBox.Show("DXF Export complete!", "SELDETOR Tools", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Export procedure failed: " + e.Message, "SELDETOR Tools - Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            // Cleanup runs after success and after a caught failure alike. Remaining temp files
            // are deleted, then the folder itself; a non-recursive Directory.Delete needs the
            // folder to be empty.
            foreach (var fileName in System.IO.Directory.GetFiles(smf.TempExportPath))
            {
                System.IO.File.Delete(fileName);
            }
            System.IO.Directory.Delete(smf.TempExportPath);

            // The progress bar is ended only after the temp folder is gone.
            swProgressBar.End();
        }

        /// <summary>
        /// Sheet metal part flat pattern exporter.<br />
        /// Exports flat pattern from the last sketch of part.\n
        /// If export fails (part is not sheet metal or doesn't have flat pattern),
        /// it shows a message containing the reason for the failure.<br />
        /// If there is a file name conflict e.g. two parts have the same flat pattern,
        /// the exported flat pattern gets an index value at the end of its name.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        public void RunPartSheetMetalExport(string[] selectedConfigs, SheetMetalForm smf)
        {
            // Part-only variant. Unlike RunSheetMetalExport, it neither creates TempExportPath nor
            // moves or deletes anything there, so the exported DXF files stay in that folder.
            Dictionary<string, int> exportedFiles = new Dictionary<string, int>();

            ModelDocument swModel = SWInstance.GetActiveDocument();

            //Setup UserProgressBar
            UserProgressBar swProgressBar = this.GetUserProgressBar();
            int progress = 0;

            // The bar is started outside the try, with one step per selected configuration.
            swProgressBar.Start(0, selectedConfigs.Length, "SheetMetal2DXF...");
            try
            {
                ExportPartFlatPattern(swModel, selectedConfigs, smf, ref progress, ref swProgressBar, ref exportedFiles);
                MessageBox.Show("DXF Export complete!", "SELDETOR Tools", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Export procedure failed: " + e.Message, "SELDETOR Tools - Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            swProgressBar.End();
        }

        /// <summary>
        /// Sheet metal assembly flat pattern exporter.<br />
        /// Exports flat pattern from the last sketch of each part in the assembly.\n
        /// If export fails (part is not sheet metal or doesn't have flat pattern),
        /// it shows a message containing the reason for the failure.<br />
        /// If there is a file name conflict e.g. two parts have the same flat pattern,
        /// the exported flat pattern gets an index value at the end of its name.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        public void RunAssemblySheetMetalExport(string[] selectedConfigs, SheetMetalForm smf)
        {
            // Assembly-only variant with the same folder handling as RunPartSheetMetalExport:
            // output stays in TempExportPath.
            Dictionary<string, int> exportedFiles = new Dictionary<string, int>();

            ModelDocument swModel = SWInstance.GetActiveDocument();

            //Setup UserProgressBar
            UserProgressBar swProgressBar = this.GetUserProgressBar();
            int progress = 0;

            //Converts ModelDoc to AssemblyDoc
            AssemblyDocument swAssm = swModel as AssemblyDocument;

            //Update Progress
            swProgressBar.Start(0, swAssm.GetComponentCount(false), "SheetMetal2DXF...");

            try
            {
                //Get the root assembly
                Configuration swRootConfig = swModel.GetActiveConfiguration();
                // The whole tree is exported in the active configuration of the top assembly,
                // starting from its root component.
                ExportAssemblyFlatPattern(swRootConfig.GetRootComponent(), swRootConfig.Name, smf, ref progress, ref swProgressBar, ref exportedFiles);
                MessageBox.Show("DXF Export complete!", "SELDETOR Tools", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Export procedure failed: " + e.Message, "SELDETOR Tools - Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            swProgressBar.End();
        }

        /// <summary>
        /// Recursively export all sheet metal part flat patterns from given component (assembly).<see cref="ExportPartFlatPattern"/>.<br />
        /// If export fails for a component, it gets skipped.<br />
        /// If there is a file name conflict e.g. two parts have the same flat pattern,<br />
        /// the exported flat pattern gets an index value at the end of its name.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        /// <param name="swComponent">Assembly component</param>
        /// <param name="configuration">Assembly component configuration</param>
        /// <param name="smf">SheetMetalForm</param>
        /// <param name="progress">Progress from successfully exporter flat patterns</param>
        /// <param name="progressBar">UserProgressBar controller</param>
        /// <param name="exportedFiles">Dictionary for <b>Key:</b> file name without extension, <b>Value:</b> number of conflicts.</param>
        public void ExportAssemblyFlatPattern(Component swComponent, string configuration, SheetMetalForm smf, ref int progress, ref UserProgressBar progressBar, ref Dictionary<string, int> exportedFiles)
        {
            // Sub-assemblies recurse into each direct child using the child's referenced
            // configuration. A part exports its flat patterns in the configuration passed in,
            // closing afterwards. A document that is neither assembly nor part ends the branch
            // with no action.
            ModelDocument swModel = swComponent.ModelDocument;

            if (swModel.IsAssembly)
            {
                AssemblyDocument swAssm = swModel as AssemblyDocument;

                var children = swComponent.GetChildren(false);
                foreach (Component child in children)
                {
                    swModel = child.ModelDocument;
                    // A child with no ModelDocument still counts one progress step, then is
                    // skipped without recursion.
                    if (swModel == null)
                    {
                        progress++;
                        progressBar.UpdateProgress(progress);
                        continue;
                    }

                    var childConfig = child.ReferencedConfiguration;
                    // Progress counts one step per visited child plus one per exported flat
                    // pattern. A sub-assembly holding two parts with one flat pattern each adds 1
                    // + (1+1) + (1+1) = 5.
                    progress++;
                    progressBar.UpdateProgress(progress);
                    ExportAssemblyFlatPattern(child, childConfig, smf, ref progress, ref progressBar, ref exportedFiles);
                }
            }
            else if (swModel.IsPart)
            {
                // A part reached through an assembly gets a one-element configuration array and
                // closeOnComplete set to true.
                ExportPartFlatPattern(swModel, new string[] { configuration }, smf, ref progress, ref progressBar, ref exportedFiles, true);
            }
        }

        /// <summary>
        /// Sheet metal part flat pattern exporter.<br />
        /// Exports flat pattern from the last sketch of part.<br />
        /// If export fails (part is not sheet metal or doesn't have flat pattern), part gets skipped.<br />
        /// If there is a file name conflict e.g. two parts have the same flat pattern,<br />
        /// the exported flat pattern gets an index value at the end of its name.<br />
        /// Also see: <seealso href="https://forum.solidworks.com/thread/45132"/>
        /// </summary>
        /// <param name="swModel">Model document</param>
        /// <param name="selectedConfigs">Part configurations</param>
        /// <param name="smf">SheetMetalForm</param>
        /// <param name="progress">Progress from successfully exporter flat patterns</param>
        /// <param name="progressBar">UserProgressBar controller</param>
        /// <param name="exportedFiles">Dictionary for <b>Key:</b> file name without extension, <b>Value:</b> number of conflicts.</param>
        /// <param name="closeOnComplete">Force document close when export is finished</param>
        public void ExportPartFlatPattern(ModelDocument swModel, string[] selectedConfigs, SheetMetalForm smf, ref int progress, ref UserProgressBar progressBar, ref Dictionary<string, int> exportedFiles, bool closeOnComplete = false)
        {
            // Each configuration is shown before its features are scanned, so the feature walk and
            // the export below work on that configuration.
            for (int i = 0; i < selectedConfigs.Length; i++)
            {
                var configuration = selectedConfigs[i];
                swModel.ShowConfiguration(configuration);

                PartDocument swPart = swModel as PartDocument;
                // Maps each flat-pattern feature name to its sheet thickness in millimetres. Add
                // throws if the same feature name occurs twice.
                Dictionary<string, double> dictioanry = new Dictionary<string, double>();
                Feature swFeature = swModel.FirstFeature();

                bool showFlatPatternFixedFace;
                // Walks the feature tree from the first feature through GetNext until null,
                // visiting each feature once.
                while (swFeature != null)
                {
                    //Look for the flat pattern
                    if (swFeature.TypeName.Equals("FlatPattern"))
                    {
                        // A flat pattern takes its thickness from the first parent that has
                        // sheet-metal data, and the break stops there. A flat pattern with no such
                        // parent gets no entry and is not exported.
                        foreach (Feature parent in swFeature.GetParents())
                        {
                            var parentData = parent.GetSheetMetalFeatureData();
                            if (parentData != null)
                            {
                                // SolidWorks API lengths are in metres, so a thickness of 0.002 is
                                // stored as 2 and later appears as "2" in the file name.
                                dictioanry.Add(swFeature.Name, parentData.Thickness * 1000);
                                break;
                            }
                        }
                    }

                    swFeature = swFeature.GetNext();
                }

                //Output to DXF / DWG
                int options = 0;
                // Only the flat-pattern export flag is set in the options bit mask.
                options |= (int)PartDocument.ExportSheetMetalOptions.ExportFlatPattern;
                var flatPatternCount = dictioanry.Count;
                // A configuration without flat patterns gets no export, no progress step and no
                // close.
                if (flatPatternCount != 0)
                {
                    var startupPath = smf.TempExportPath;
                    var partName = System.IO.Path.GetFileNameWithoutExtension(swModel.PathName);
                    var tempFilePath = System.IO.Path.Combine(startupPath, $"tempDxf.DXF");
                    // One export call per configuration writes under a temp base name. The out
                    // flag, together with the pattern count, decides which file names are expected
                    // below. On failure a line is added to the form's log and the loop moves on to
                    // the next configuration.
                    bool exportSuccess = swPart.ExportSheetMetalToDxf(tempFilePath, configuration, false, options, out showFlatPatternFixedFace);
                    if (!exportSuccess)
                    {
                        smf.progressTb.Text += $"Failed to export flat pattern dxf for configuration {configuration} ({swModel.FileName})" + Environment.NewLine;
                        continue;
                    }
                    foreach (var pattern in dictioanry)
                    {
                        var faceName = pattern.Key;
                        var thickness = pattern.Value.ToString();
                        // The expected source file is "<feature name> - tempDxf.DXF" when there
                        // are several flat patterns or the out flag is set, otherwise
                        // "tempDxf.DXF". With "Flat-Pattern1" and "Flat-Pattern2", the first is
                        // "Flat-Pattern1 - tempDxf.DXF".
                        var indexing = (showFlatPatternFixedFace || dictioanry.Count > 1) ? pattern.Key + " - " : "";
                        var srcPath = System.IO.Path.Combine(startupPath, $"{indexing}tempDxf.DXF");

                        //Create file name and remove illegal characters
                        string name = removeIlegalChars($"SheetMetal-{partName}-{configuration}-{faceName}-{thickness}");
                        // The name is built as, for example,
                        // "SheetMetal-Bracket-Default-Flat-Pattern1-2" from the part,
                        // configuration, feature and thickness. The thickness uses the current
                        // culture, so 1.5 may appear as "1,5".
                        if (exportedFiles.TryGetValue(name, out int conflict))
                        {
                            // Clash trace. The first export is saved as name.DXF with count 1. The
                            // second moves to name(2).DXF and deletes name.DXF. The third moves to
                            // name(3).DXF and deletes name(2).DXF. Only the latest copy remains,
                            // with an index equal to the number of occurrences.
                            var oldDstPath = System.IO.Path.Combine(startupPath, name + (conflict > 1 ? "(" + conflict + ")" : "") + ".DXF");

                            conflict += 1;
                            var newDstpath = System.IO.Path.Combine(startupPath, name + (conflict > 1 ? "(" + conflict + ")" : "") + ".DXF");
                            System.IO.File.Move(srcPath, newDstpath);

                            try
                            {
                                // Exceptions from deleting the previous copy are caught and
                                // ignored, so the export continues.
                                System.IO.File.Delete(oldDstPath);
                            }
                            catch (Exception e)
                            {
                                var msg = e.Message;
                            }

                            exportedFiles[name] = conflict;
                        }
                        else
                        {
                            // The first occurrence of a name keeps the plain name and is recorded
                            // with count 1.
                            var dstpath = System.IO.Path.Combine(startupPath, name + ".DXF");
                            System.IO.File.Move(srcPath, dstpath);
                            exportedFiles.Add(name, 1);
                        }

                        //Exported flat pattern
                        smf.progressTb.Text += $"{swModel.FileName}({configuration}): {faceName} successfully exported." + Environment.NewLine;
                        // One progress step per exported flat pattern, shared through ref with the
                        // caller's counter.
                        progress++;
                        progressBar.UpdateProgress(progress);
                    }
                    // The document is closed only after all flat patterns of this configuration
                    // are handled. The assembly path passes a single configuration, so each part
                    // is closed once.
                    if (closeOnComplete)
                    {
                        swModel.Close();
                    }
                }
            } //CONFIG
        }

        #endregion

        #region Bounding Box
        /// <summary>
        /// Assemblies get one box over the whole assembly, and parts get one box per visible body;
        /// the lengths are stored as custom properties. An exception shows an error box and skips
        /// the success message.
        /// </summary>
        public void CalculateBoundingBox()
        {
            ModelDocument swModel = this.SWInstance.GetActiveDocument();
            double[] pointArray = null;
            string[] coordUnit = null;
            
            try
            {
                if (swModel.IsAssembly)
                {
                    int confCount = swModel.GetConfigurationCount();
                    // Properties go to the active configuration when the document has more than
                    // one configuration. Otherwise the name is empty, which selects the
                    // document-level property set.
                    var confName = confCount > 1 ? swModel.ConfigurationManager.ActiveConfiguration.Name : "";
                    AssemblyDocument swAssemblyDoc = swModel as AssemblyDocument;

                    // GetBox yields six coordinates. DrawBoundingBox reads indices 0 and 3 as the
                    // X extents, 1 and 4 as Y, and 2 and 5 as Z.
                    pointArray = swAssemblyDoc.GetBox(false, false);
                    coordUnit = DrawBoundingBox(swModel, pointArray, swModel.Title);
                    
                    if (coordUnit != null) {
                        var customProperyMgr = swModel.GetCustomPropertyManager(confName);
                        customProperyMgr.AddOrUpdate("3D Bounding Box X length", coordUnit[0]);
                        customProperyMgr.AddOrUpdate("3D Bounding Box Y length", coordUnit[1]);
                        customProperyMgr.AddOrUpdate("3D Bounding Box Z length", coordUnit[2]);
                        // The combined property joins the three length strings with "x". Lengths
                        // "100", "50" and "20" give "100x50x20".
                        customProperyMgr.AddOrUpdate("3D Bounding Box XxYxZ length", coordUnit[0] + "x" + coordUnit[1] + "x" + coordUnit[2]);
                    }
                }
                if (swModel.IsPart)
                {
                    PartDocument swPartDoc = swModel as PartDocument;
                    // Each visible body gets its own sketch and property set, named after the
                    // body.
                    List<Body> bodies = swPartDoc.GetAllVisibleBodies();
                    int confCount = swModel.GetConfigurationCount();
                    var confName = confCount > 1 ? swModel.ConfigurationManager.ActiveConfiguration.Name : "";

                    for (int i = 0; i < bodies.Count; i++)
                    {
                        Body visibleBody = bodies[i];
                        pointArray = visibleBody.BodyBox;
                        coordUnit = DrawBoundingBox(swModel, pointArray, visibleBody.Name);

                        if (coordUnit != null)
                        {
                            var customProperyMgr = swModel.GetCustomPropertyManager(confName);
                            // Both branches write the same keys containing the body name.
                            // Single-body and multi-body parts get identical key formats, and keys
                            // for different bodies never overwrite each other.
                            if(bodies.Count != 1)
                            {
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") X length", coordUnit[0]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") Y length", coordUnit[1]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") Z length", coordUnit[2]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") XxYxZ length", coordUnit[0] + "x" + coordUnit[1] + "x" + coordUnit[2]);
                            }
                            else
                            {
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") X length", coordUnit[0]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") Y length", coordUnit[1]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") Z length", coordUnit[2]);
                                customProperyMgr.AddOrUpdate("3D Bounding Box (" + visibleBody.Name + ") XxYxZ length", coordUnit[0] + "x" + coordUnit[1] + "x" + coordUnit[2]);
                            }
                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("An error has occured: " + e.Message, "CADDY4SW", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show("Bounding Box calculated. X, Y and Z lengths saved to custom properties.", "CADDY4SW", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Draws the 12 edges of an axis-aligned box as a named 3D sketch. Returns the X, Y and Z
        /// edge lengths as strings in the document's length units. Any failure is rethrown with a
        /// prefixed message.
        /// </summary>
        public string[] DrawBoundingBox(ModelDocument swModel, double[] boundingBoxCoords, string bodyName = null)
        {
            try
            {
                // The sketch is named "3DBoundingBox(<name>)", or just "3DBoundingBox" when
                // bodyName is null. Deleting an existing feature of that name makes a rerun
                // replace the box instead of adding a second sketch.
                var fName = "3DBoundingBox" + (bodyName != null ? "(" + bodyName + ")" : "");
                var exists = swModel.FeatureByName(fName);
                if (exists != null)
                {
                    exists.Select(false);
                    swModel.DeleteSelection(true);
                }

                Sketch swSketch = swModel.SketchManager.Create3DSketch();
                swModel.BeginEditSketch(swSketch);

                // AddToDB places entities at the exact coordinates without snapping or inference,
                // and turning off DisplayWhenAdded skips redrawing for each entity. Both settings
                // are restored before the sketch is closed.
                swModel.SketchManager.AddToDB = true;
                swModel.SketchManager.DisplayWhenAdded = false;

                SketchPoint[] swSketchPts = new SketchPoint[8];
                // Corners 0 to 3 lie at Y index 1 and corners 4 to 7 at Y index 4. Within each
                // group, X follows indices 3, 0, 0, 3 and Z follows 5, 5, 2, 2.
                swSketchPts[0] = swModel.SketchManager.CreatePoint(boundingBoxCoords[3], boundingBoxCoords[1], boundingBoxCoords[5]);
                swSketchPts[1] = swModel.SketchManager.CreatePoint(boundingBoxCoords[0], boundingBoxCoords[1], boundingBoxCoords[5]);
                swSketchPts[2] = swModel.SketchManager.CreatePoint(boundingBoxCoords[0], boundingBoxCoords[1], boundingBoxCoords[2]);
                swSketchPts[3] = swModel.SketchManager.CreatePoint(boundingBoxCoords[3], boundingBoxCoords[1], boundingBoxCoords[2]);
                swSketchPts[4] = swModel.SketchManager.CreatePoint(boundingBoxCoords[3], boundingBoxCoords[4], boundingBoxCoords[5]);
                swSketchPts[5] = swModel.SketchManager.CreatePoint(boundingBoxCoords[0], boundingBoxCoords[4], boundingBoxCoords[5]);
                swSketchPts[6] = swModel.SketchManager.CreatePoint(boundingBoxCoords[0], boundingBoxCoords[4], boundingBoxCoords[2]);
                swSketchPts[7] = swModel.SketchManager.CreatePoint(boundingBoxCoords[3], boundingBoxCoords[4], boundingBoxCoords[2]);

                SketchSegment[] swSketchLines = new SketchSegment[12];
                swSketchLines[0] = swModel.SketchManager.CreateLine(swSketchPts[0].X, swSketchPts[0].Y, swSketchPts[0].Z, swSketchPts[1].X, swSketchPts[1].Y, swSketchPts[1].Z);
                swSketchLines[1] = swModel.SketchManager.CreateLine(swSketchPts[1].X, swSketchPts[1].Y, swSketchPts[1].Z, swSketchPts[2].X, swSketchPts[2].Y, swSketchPts[2].Z);
                swSketchLines[2] = swModel.SketchManager.CreateLine(swSketchPts[2].X, swSketchPts[2].Y, swSketchPts[2].Z, swSketchPts[3].X, swSketchPts[3].Y, swSketchPts[3].Z);
                swSketchLines[3] = swModel.SketchManager.CreateLine(swSketchPts[3].X, swSketchPts[3].Y, swSketchPts[3].Z, swSketchPts[0].X, swSketchPts[0].Y, swSketchPts[0].Z);
                swSketchLines[4] = swModel.SketchManager.CreateLine(swSketchPts[0].X, swSketchPts[0].Y, swSketchPts[0].Z, swSketchPts[4].X, swSketchPts[4].Y, swSketchPts[4].Z);
                swSketchLines[5] = swModel.SketchManager.CreateLine(swSketchPts[1].X, swSketchPts[1].Y, swSketchPts[1].Z, swSketchPts[5].X, swSketchPts[5].Y, swSketchPts[5].Z);
                swSketchLines[6] = swModel.SketchManager.CreateLine(swSketchPts[2].X, swSketchPts[2].Y, swSketchPts[2].Z, swSketchPts[6].X, swSketchPts[6].Y, swSketchPts[6].Z);
                swSketchLines[7] = swModel.SketchManager.CreateLine(swSketchPts[3].X, swSketchPts[3].Y, swSketchPts[3].Z, swSketchPts[7].X, swSketchPts[7].Y, swSketchPts[7].Z);
                swSketchLines[8] = swModel.SketchManager.CreateLine(swSketchPts[4].X, swSketchPts[4].Y, swSketchPts[4].Z, swSketchPts[5].X, swSketchPts[5].Y, swSketchPts[5].Z);
                swSketchLines[9] = swModel.SketchManager.CreateLine(swSketchPts[5].X, swSketchPts[5].Y, swSketchPts[5].Z, swSketchPts[6].X, swSketchPts[6].Y, swSketchPts[6].Z);
                swSketchLines[10] = swModel.SketchManager.CreateLine(swSketchPts[6].X, swSketchPts[6].Y, swSketchPts[6].Z, swSketchPts[7].X, swSketchPts[7].Y, swSketchPts[7].Z);
                swSketchLines[11] = swModel.SketchManager.CreateLine(swSketchPts[7].X, swSketchPts[7].Y, swSketchPts[7].Z, swSketchPts[4].X, swSketchPts[4].Y, swSketchPts[4].Z);

                // The name is set before the sketch is closed, so FeatureByName finds it on the
                // next run.
                swSketch.Name = fName;

                swModel.SketchManager.DisplayWhenAdded = true;
                swModel.SketchManager.AddToDB = false;
                swModel.EndEditSketch(swSketch);
                swModel.ClearSelection();

                var xLongth = swModel.GetUserLengthUnit(swSketchLines[0].Length);      //length p1-p2 xdim
                var yLongth = swModel.GetUserLengthUnit(swSketchLines[4].Length);      //length p1-p5 ydim
                var zLongth = swModel.GetUserLengthUnit(swSketchLines[1].Length);      //length p2-p3 zdim

                string[] lengthUnit = new string[] { xLongth, yLongth, zLongth };
                return lengthUnit;
            }
            catch(Exception e)
            {
                // Only the message survives: the new exception has the original message with a
                // prefix, and the caller's catch displays it.
                throw new Exception("Error drawing bounding box sketch: " + e.Message);
            }
        }

        #endregion

        #region Save Bodies
        /// <summary>
        /// Splits the visible solid bodies of the saved active part into separate part files. Each
        /// file goes in a folder named after its body, beside the document. The method then saves a
        /// JPG view of each new part and gives the split feature a unique name. All errors end in
        /// one error message box.
        /// </summary>
        public void SaveBodies()
        {
            try
            {
                var activeDoc = this.SWInstance.GetActiveDocument();
                // This flag is never set to true, so a missing "SPLIT-PLANE" feature always raises
                // the exception below.
                var isValidForExport = false;

                if (!activeDoc.IsPart)
                {
                    throw new Exception("Cannot save bodies. Bodies can be saved only in part document!");
                }

                var path = activeDoc.PathName;
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("Please save document first!");
                }

                PartDocument partDoc = activeDoc as PartDocument;
                string workingDirectory = Path.GetDirectoryName(path);

                List<Body> bodies = partDoc.GetAllSolidBodies(true);
                List<string> bodyPartPathList = null;

                // An empty body list skips all the work and shows no message.
                if (bodies.Any())
                {
                    bodyPartPathList = new List<string>();
                    foreach (var body in bodies)
                    {
                        if (body.Visible)
                        {
                            //validate name
                            var name = body.Name;
                            name = removeIlegalChars(name);


                            string partName = name + ".SLDPRT";
                            string imageName = name + ".JPG";
                            string bodyPartPath = Path.Combine(workingDirectory, name);

                            if (!Directory.Exists(bodyPartPath))
                            {
                                Directory.CreateDirectory(bodyPartPath);
                            }
                            bodyPartPathList.Add(bodyPartPath + @"\" + partName);
                        }
                    }
                    activeDoc.ClearSelection();
                    // The shown code only checks that a feature named "SPLIT-PLANE" exists; it
                    // does not select it.
                    var splitPlane = activeDoc.FeatureByName("SPLIT-PLANE");
                    if (splitPlane == null && !isValidForExport)
                    {
                        throw new Exception("Failed to select \"SPLIT-PLANE\"");
                    }
                    else
                    {
                        #region Pre-split body
                        // PreSplitBody must return at least one body and exactly as many bodies as
                        // GetAllSolidBodies found; otherwise the run stops with an exception.
                        Body[] preSplitBodies = activeDoc.FeatureManager.PreSplitBody();

                        if (!preSplitBodies.Any())
                        {
                            throw new Exception("PreSplitBody failed!");
                        }

                        if (preSplitBodies.Count() != bodies.Count)
                        {
                            throw new Exception("PreSplitBody count mismatch!");
                        }

                        #endregion

                        #region Post split bodies

                        activeDoc.ClearSelection();

                        Body[] flippedBodies = new Body[preSplitBodies.Count()];

                        Vertex[] z_VertexArray = new Vertex[preSplitBodies.Count()];
                        String[] fileArray = new String[preSplitBodies.Count()];
                        // The arrays are paired by index: pre-split body i is saved to path i of
                        // bodyPartPathList, and each body gets a null vertex entry.
                        for (int i = 0; i < preSplitBodies.Count(); i++)
                        {
                            flippedBodies[i] = preSplitBodies.ElementAt(i);
                            z_VertexArray[i] = null;
                            fileArray[i] = bodyPartPathList[i];
                        }
                        List<ModelDocument> partModelDocList = new List<ModelDocument>();
                        var newSplitBody2 = activeDoc.FeatureManager.PostSplitBody
                               (flippedBodies,
                               false,
                               z_VertexArray,
                               fileArray);
                               
                        if (newSplitBody2 == null)
                        {
                            throw new Exception("PostSplitBody failed!");
                        }

                        #endregion

                        // Cutting each path at its last backslash gives the body folder:
                        // "Parts\Body1\Body1.SLDPRT" becomes "Parts\Body1", which is then scanned
                        // for part files.
                        foreach (var bodyPartPath in bodyPartPathList)
                        {
                            ProcessBodiesModelDoc(bodyPartPath.Remove(bodyPartPath.LastIndexOf('\\')));
                        }

                        string name_Prefix = @"Save bodies";
                        int counter_OneBased = 1;
                        // Finds the first unused suffix. If "Save bodies1" and "Save bodies2"
                        // exist, the loop stops at 3 and the new split feature is named "Save
                        // bodies3".
                        var lastSplitBodies = partDoc.FeatureByName(name_Prefix + counter_OneBased);
                        while (lastSplitBodies != null)
                        {
                            counter_OneBased++;
                            lastSplitBodies = partDoc.FeatureByName(name_Prefix + counter_OneBased);
                        }
                        newSplitBody2.Name = name_Prefix + counter_OneBased;
                        MessageBox.Show("Active document exported successfully!", "Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens every part file found under the folder, zooms it to fit, saves a JPG of the same
        /// name beside it, then saves the part. A failed image shows a warning and the part is
        /// still saved.
        /// </summary>
        public void ProcessBodiesModelDoc(string workingDirectory)
        {
            bool saveResult = false;
            List<string> splitModelDocPathList = new List<string>();
            TraverseDirectoryPath(workingDirectory, @"*.SLDPRT", splitModelDocPathList);

            foreach (string splitModelDocPath in splitModelDocPathList)
            {
                using (ModelDocument partDoc = this.SWInstance.OpenDoc(splitModelDocPath, "", (int)swDocumentTypes_e.swDocPART))
                {
                    partDoc.ZoomToFit();
                    // The image path swaps the .SLDPRT extension for .jpg, and the silent option
                    // suppresses save dialogs.
                    saveResult = partDoc.SaveAs(Path.ChangeExtension(splitModelDocPath, ".jpg"), (int)swSaveAsOptions_e.swSaveAsOptions_Silent);
                    if (!saveResult)
                        System.Windows.Forms.MessageBox.Show("Failed to save body image!\r\nPart: \"" + splitModelDocPath + "\"\r\n", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    partDoc.Save();
                }
            }
        }
        /// <summary>
        /// Traverse all the files under the directory
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="filter"></param>
        /// <param name="splitModelDocPathList"></param>
        private void TraverseDirectoryPath(string rootDir, string filter, List<string> splitModelDocPathList)
        {
            // Collects files only from leaf folders. A folder that has subfolders contributes only
            // through them, not through its own files. A missing root adds nothing, and paths
            // already in the list are not added again.
            if (Directory.Exists(rootDir))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(rootDir);
                DirectoryInfo[] directorys = directoryInfo.GetDirectories();
                if (directorys.Length == 0)//目录下没有目录
                {
                    FileSystemInfo[] fileInfos = directoryInfo.GetFileSystemInfos(filter);
                    for (int i = 0; i < fileInfos.Length; i++)
                    {
                        // Names starting with "~$" are skipped, because they are lock or temporary
                        // files rather than real parts.
                        if (string.Compare(fileInfos[i].Name[0].ToString() + fileInfos[i].Name[1].ToString(), "~$") != 0)
                        {
                            var fullName = fileInfos[i].FullName;
                            if (!splitModelDocPathList.Contains(fullName))
                            {
                                splitModelDocPathList.Add(fullName); //Get specific files
                            }
                        }
                    }
                }
                else
                {
                    foreach (DirectoryInfo directory in directorys)
                    {
                        TraverseDirectoryPath(directory.FullName, filter, splitModelDocPathList);
                    }
                }
            }
        }
        #endregion Save Bodies

        #region Barcode

        /// <summary>
        /// Recalculate barcode using barcode settings
        /// </summary>
        public void RecalculateBarCodes()
        {
            try
            {
                // Rules are parsed from the XML string in settings. With no rules, a message is
                // shown and the document is not touched.
                var barcodeSettings = Barcode.BarcodeSettings.fromXml(Properties.Settings.Default.BarcodeSettings);
                if (!barcodeSettings.Rules.Any())
                {
                    MessageBox.Show("No rules for barcode generation defined! Define the rules in the BarcodeSettings form!");
                    return;
                }

                var swModel = this.SWInstance.GetActiveDocument();
                // The empty name comes first and selects the document-level properties; each
                // configuration's set follows. Configurations "A" and "B" give the order "", "A",
                // "B".
                List<string> configNames = new List<string>() { "" };
                configNames.AddRange(swModel.GetConfigurationNames());

                foreach (var configName in configNames)
                {
                    var cpm = swModel.GetCustomPropertyManager(configName);
                    if (cpm != null)
                    {
                        // Property names are read once per set, before any rule runs. A target
                        // that an earlier rule creates in this pass is not seen as a source by
                        // later rules, while an existing property is re-read by GetValue with any
                        // value already written.
                        var names = cpm.GetNames();
                        if (names != null)
                        {
                            foreach (var rule in barcodeSettings.Rules)
                            {
                                // Exact, case-sensitive match on the rule's source name; sets
                                // without that property are left unchanged for this rule.
                                var variable = names.FirstOrDefault(n => n == rule.FromVariable);
                                if (!string.IsNullOrEmpty(variable))
                                {
                                    var value = cpm.GetValue(variable);
                                    var encodedValue = rule.Encode(value);
                                    cpm.AddOrUpdate(rule.ToVariable, encodedValue);
                                }
                            }
                        }
                    }
                }

                MessageBox.Show("Processed OK.", "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error");
            }
        }


        /// <summary>
        /// Show barcoding settings
        /// </summary>
        public void ShowBarcodeSettings()
        {
            // The form starts from the current XML string in settings.
            var settings = new Barcode.BarcodeSettingsForm(Properties.Settings.Default.BarcodeSettings);
            settings.ShowDialog();
        }

        #endregion

        #region Simulations
        /// <summary>
        /// Each missing link in the chain stops the command with its own message: document,
        /// Simulation add-in, active simulation document, study manager, or studies. Exceptions are
        /// shown in a plain message box.
        /// </summary>
        public void ExportSimulations()
        {
            try
            {
                var activeDoc = this.SWInstance.GetActiveDocument();
                if (activeDoc == null)
                {
                    System.Windows.Forms.MessageBox.Show("No opened documents.");
                    return;
                }

                var cosmosWorks = this.SWInstance.GetCosWorks();
                if (cosmosWorks == null)
                {
                    System.Windows.Forms.MessageBox.Show("SW Simulation not found.");
                    return;
                }

                var cosWorksDoc = cosmosWorks.ActiveDoc;
                if (cosWorksDoc == null)
                {
                    System.Windows.Forms.MessageBox.Show("Error exporting simulations.");
                    return;
                }

                var studyMgr = cosWorksDoc.StudyManager;
                if (studyMgr == null)
                {
                    System.Windows.Forms.MessageBox.Show("Error exporting simulations.");
                    return;
                }

                if (studyMgr.StudyCount == 0)
                {
                    System.Windows.Forms.MessageBox.Show("No studies to export.");
                    return;
                }

                // The folder of the active document is handed to the form.
                string currentDirectoryPath = Path.GetDirectoryName(activeDoc.PathName);

                var simulationForm = new SimulationForm(studyMgr, currentDirectoryPath);
                // Study names are added in index order, so list position i corresponds to
                // GetStudy(i).
                for (int studyIndex = 0; studyIndex < studyMgr.StudyCount; studyIndex++)
                {
                    SW_API.CosmosWorks.CWStudy study = studyMgr.GetStudy(studyIndex);
                    simulationForm.simulationListBox.Items.Add(study.Name);
                }

                simulationForm.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion Simulations

        #region Design Table
        /// <summary>
        /// Reads parameter name/value pairs from a chosen Excel sheet. It then writes them into the
        /// design tables of each unique assembly component and of the active document, saving each
        /// one. Drawings and an empty session are refused up front.
        /// </summary>
        public void UpdateDesignTables()
        {
            try
            {
                var activeDoc = this.SWInstance.GetActiveDocument();
                if (activeDoc == null || activeDoc.IsDrawing)
                {
                    MessageBox.Show("Open part or assembly.");
                    return;
                }

                string excelFilePath;
                OpenFileDialog openFiledlg = new OpenFileDialog();
                openFiledlg.Filter = "Excel Files (*.xls, *.xlsx)|*.xls;*.xlsx";
                if (openFiledlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    excelFilePath = openFiledlg.FileName;
                }
                else
                {
                    return;
                }

                var parameterMap = new Dictionary<string, object>();
                // Excel is opened hidden and disposed when the using block ends, before any
                // SolidWorks document is processed; only parameterMap carries the values forward.
                using (EXCEL_API.Application excelApp = new EXCEL_API.Application(false))
                {
                    excelApp.Visible = false;
                    using (var workbook = excelApp.OpenWorkbook(excelFilePath))
                    {
                        var worksheet = workbook.ActiveSheet;

                        // Row 1 is searched for cells reading "Parameter" and "Vrednost". Their
                        // column indexes select the name and value columns.
                        var parameterColumn = worksheet.GetRow(1).FindFirst("Parameter");
                        var valueColumn = worksheet.GetRow(1).FindFirst("Vrednost");
                        if (parameterColumn == null || valueColumn == null)
                        {
                            MessageBox.Show("Failed to find columns 'Parameter' and 'Vrednost' when reading excel file");
                            return;
                        }

                        var parameterColumnIndex = parameterColumn.ColumnIx;
                        var valueColumnIndex = valueColumn.ColumnIx;
                        var worksheetColumnParameters = worksheet.GetColumn(parameterColumnIndex);
                        var worksheetColumnValues = worksheet.GetColumn(valueColumnIndex);

                        // Name and value columns must have the same row count, so pairs line up by
                        // index.
                        if (worksheetColumnParameters.RowCount != worksheetColumnValues.RowCount)
                        {
                            MessageBox.Show("'Parameter' and 'Vrednost' columns should match in size");
                            return;
                        }

                        var parameters = worksheetColumnParameters.GetStringValues(true);
                        var values = worksheetColumnValues.GetValues(true);

                        // Starting at 1 skips the first entry, the header cell found in row 1. For
                        // repeated names the first row wins: "Width" 100 then "Width" 120 keeps
                        // 100.
                        for (int i = 1; i < parameters.Length; i++)
                        {
                            var name = parameters[i];
                            var value = values[i];
                            if (!parameterMap.ContainsKey(name))
                            {
                                parameterMap.Add(name, value);
                            }
                        }
                    }
                }

                // Process each part
                List<Component> components = null;
                int stepCount = 0;
                // For a part, components stays null and stepCount stays 0, so only the active
                // document is updated.
                if (activeDoc.IsAssembly)
                {
                    AssemblyDocument swAssemblyDoc = activeDoc as AssemblyDocument;
                    // this does not include the root component.
                    // The root component is not in the array returned by GetComponents method.
                    components = swAssemblyDoc.GetUniqueComponent(false, false);
                    // The root is not in the component list, so one step is added for it: three
                    // components give stepCount 4.
                    stepCount = components.Count + 1;
                }

                var progress = this.SWInstance.GetProgressBar();
                var progressText = "{0}/{1} Updating design table for {2}";
                // The active document is reported as step 1, and components follow from step 2.
                progress.Start(0, stepCount, "");
                progress.UpdateProgress(1);
                progress.UpdateTitle(string.Format(progressText, 1, stepCount, activeDoc.FileName));

                if (components != null)
                {
                    for (int i = 0; i < components.Count; i++)
                    {
                        var component = components[i];
                        // Components with no ModelDocument are skipped. Step i + 2 follows the
                        // active document's step 1, so component 0 shows "2/4".
                        if (component.ModelDocument != null)
                        {
                            int step = i + 2;
                            progress.UpdateProgress(step);
                            progress.UpdateTitle(string.Format(progressText, step, stepCount, component.ModelDocument.FileName));

                            // Each component document is activated by its path, updated and saved,
                            // and its wrapper is disposed before the next one.
                            using (ModelDocument componentDocument2 = this.SWInstance.ActivateDoc(component.ModelDocument.PathName, true, (int)swRebuildOnActivation_e.swUserDecision))
                            {
                                UpdateDesignTableExcelReferences(componentDocument2, parameterMap);
                                componentDocument2.Save();
                            }
                        }
                    }
                }

                // The top document is reactivated and updated last, after all its components.
                this.SWInstance.ActivateDoc(activeDoc.PathName, true, (int)swRebuildOnActivation_e.swUserDecision);
                UpdateDesignTableExcelReferences(activeDoc, parameterMap);
                activeDoc.Save();
                progress.End();

                MessageBox.Show("Design tables updated.");
            }
            catch (Exception ex)
            {
                // On any error the progress bar is ended as well, since the normal End call was
                // skipped.
                MessageBox.Show($"Unknow error: {ex.Message}");
                this.SWInstance.GetProgressBar().End();
            }
        }

        /// <summary>
        /// Update design table for <paramref name="modelDoc"/> by setting table cell references to <paramref name="parameterMap"/>.
        /// </summary>
        /// <param name="modelDoc"></param>
        /// <param name="parameterMap"></param>
        private void UpdateDesignTableExcelReferences(ModelDocument modelDoc, Dictionary<string, object> parameterMap)
        {
            // A document without a design table, or one whose table cannot be opened for editing,
            // is left unchanged and UpdateTable is not called.
            var swDesignTable = modelDoc.GetDesignTable();
            if (swDesignTable == null)
            {
                return;
            }

            var swExcel = swDesignTable.EditTable(false);
            if (swExcel == null)
            {
                return;
            }

            // Wraps the sheet returned by EditTable and keeps the Excel window hidden.
            var workbookTable = new EXCEL_API.Worksheet(swExcel as Microsoft.Office.Interop.Excel.Worksheet);
            workbookTable.Application.Visible = false;

            // Names are read from row 2 and values are written into row 3. Column 1 is reserved
            // and skipped by the loop, which starts at column 2.
            var headerRow = workbookTable.GetRow(2); // 1-based index!
            var excelRow = workbookTable.GetRow(3);  // 1-based index!

            // first cell in table is reserved
            for (int j = 2; j <= headerRow.ColumnCount; j++)
            {
                var columnHeaderName = headerRow.GetValue<string>(j);
                if (!string.IsNullOrEmpty(columnHeaderName) && parameterMap.ContainsKey(columnHeaderName))
                {
                    // The dynamic cast lets SetValue bind to an overload matching the value's
                    // runtime type.
                    excelRow.SetValue(j, (dynamic)parameterMap[columnHeaderName]);
                }
            }

            // UpdateTable applies the edited sheet back to the model.
            swDesignTable.UpdateTable();
        }
        #endregion

        #region UI Callbacks
        /// <summary>
        /// Enable callbacks follow the SolidWorks convention: 1 enables the command and 0 disables
        /// it.
        /// </summary>
        public int EnableModelCommand()
        {
            var activeDocument = this.SWInstance.GetActiveDocument();
            if (activeDocument == null)
            {
                return 0;
            }

            return 1;
        }

        public int EnableSheetMetalV2()
        {
            var activeDocument = this.SWInstance.GetActiveDocument();
            // With no document both operands are null, the lifted | gives null, and ?? turns that
            // into false, so the command is disabled.
            if((activeDocument?.IsPart | activeDocument?.IsAssembly) ?? false)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Enables barcode calculation whenever any document is open.
        /// </summary>
        public int EnableCalculateBarcode()
        {
            var activeDoc = this.SWInstance.GetActiveDocument();
            if(activeDoc != null)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// These settings and export commands report enabled regardless of the open document.
        /// </summary>
        public int EnableShowBarcodeSettings()
        {
            return 1;
        }

        public int EnableExportSimulations()
        {
            return 1;
        }

        public int EnableUpdateDesignTables()
        {
            return 1;
        }

        #endregion
    }
}
