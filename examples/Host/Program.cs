/*
 * Opens each document named on the command line silently and reports whether it opened, then
 * connects the galtaNo add-in to the application and disconnects it again only when the connection
 * succeeded.
 */
using System;
using System.IO;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

/// <summary>Plays SolidWorks' part: starts the stand-in, opens the documents named on the command line and loads the add-in.</summary>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var app = new SldWorks();
        foreach (var path in args)
        {
            int errors = 0, warnings = 0;
            var ext = Path.GetExtension(path).ToUpperInvariant();
            // The type comes from the file extension only: .SLDASM is an assembly, .SLDDRW a
            // drawing, anything else is opened as a part.
            var type = ext == ".SLDASM" ? swDocumentTypes_e.swDocASSEMBLY : ext == ".SLDDRW" ? swDocumentTypes_e.swDocDRAWING : swDocumentTypes_e.swDocPART;
            var doc = app.OpenDoc6(Path.GetFullPath(path), (int)type, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, "", ref errors, ref warnings);
            Console.WriteLine((doc != null ? "Opened " : "Failed to open ") + path);
        }
        var addin = new galtaNo.SwAddin();
        // The cookie passed is 0.
        var connected = addin.ConnectToSW(app, 0);
        Console.WriteLine(connected ? "caddy4SW connected." : "caddy4SW did not connect.");
        // Disconnecting is only needed after a successful connect.
        if (connected)
        {
            addin.DisconnectFromSW();
        }
    }
}
