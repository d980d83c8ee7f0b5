// Starts the game: "Host [--prefs FOLDER]" boots to the home screen, then runs the commands read
// from standard input (see GameHost); with none it prints the home screen.
using System;
using System.IO;
using UnityEngine;

public static class Program {
    public static int Main(string[] args) {
        string prefs = Path.Combine(Directory.GetCurrentDirectory(), "prefs");
        for (int i = 0; i + 1 < args.Length; i++) {
            if (args[i] == "--prefs") {
                prefs = args[i + 1];
            }
        }
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameHost host = GameHost.Boot(prefs);
        int commands = 0;
        string line;
        while (!Application.hasQuit && (line = Console.In.ReadLine()) != null) {
            if (line.Trim().Length > 0) {
                commands++;
                host.Run(line, Console.Out);
            }
        }
        if (commands == 0) {
            Console.Out.Write(host.Show());
        }
        if (Application.hasQuit) {
            Console.Out.WriteLine("(the game quit)");
        }
        PlayerPrefs.Save();
        return 0;
    }
}
