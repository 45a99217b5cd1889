using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Plays the game as a user does: starts the player (stubs/Player) on a save folder, feeds it
/// commands and splits what it printed by command. Each start is its own process, as on a device.
/// </summary>
public class PlayerRun
{
    /// <summary>What was printed before the first command: the start.</summary>
    public string Start { get; private set; }

    /// <summary>What each command printed, in order.</summary>
    public List<string> Outputs { get; } = new List<string>();

    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "player-save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Changes one saved value (a JSON string in the save's PlayerPrefs) between two starts.</summary>
    public static void EditSave(string saveFolder, string key, Action<JsonObject> edit)
    {
        string file = Path.Combine(saveFolder, "PlayerPrefs.json");
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
        JsonObject value = JsonNode.Parse((string)prefs["Strings"][key]).AsObject();
        edit(value);
        prefs["Strings"][key] = value.ToJsonString();
        File.WriteAllText(file, prefs.ToJsonString());
    }

    private static ProcessStartInfo Info(string saveFolder)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.ArgumentList.Add("--save");
        info.ArgumentList.Add(saveFolder);
        info.ArgumentList.Add("--speed");
        info.ArgumentList.Add("0");
        return info;
    }

    public static PlayerRun Play(string saveFolder, params string[] commands)
    {
        using (Process process = Process.Start(Info(saveFolder)))
        {
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000), "the player did not exit");

            PlayerRun run = new PlayerRun();
            StringBuilder current = new StringBuilder();
            foreach (string line in output.Split('\n'))
            {
                if (line.StartsWith("> "))
                {
                    run.Add(current);
                }
                else
                {
                    current.Append(line).Append('\n');
                }
            }
            run.Add(current);
            return run;
        }
    }

    private void Add(StringBuilder text)
    {
        if (Start == null) Start = text.ToString();
        else Outputs.Add(text.ToString());
        text.Clear();
    }

    /// <summary>
    /// A player kept running, for a test that chooses its next command by what the screen shows
    /// (what the robots drew). Send plays commands and returns what they printed.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly Process process;
        private int sent;

        public Session(string saveFolder)
        {
            process = Process.Start(Info(saveFolder));
        }

        public string Send(params string[] commands)
        {
            // The player echoes a comment line too: its echo ends this batch's output.
            string end = "# end " + ++sent;
            process.StandardInput.Write(string.Join("\n", commands) + "\n" + end + "\n");
            process.StandardInput.Flush();
            StringBuilder text = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + end)
            {
                text.Append(line).Append('\n');
            }
            Assert.True(line != null, "the player stopped");
            return text.ToString();
        }

        public void Dispose()
        {
            process.StandardInput.Write("quit\n");
            process.StandardInput.Close();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit(60000);
            process.Dispose();
        }
    }
}
