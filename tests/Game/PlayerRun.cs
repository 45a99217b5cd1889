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

    /// <summary>A string the game saved in PlayerPrefs (the save folder's PlayerPrefs.json).</summary>
    public static string Saved(string saveFolder, string key)
    {
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(saveFolder, "PlayerPrefs.json")));
        return (string)prefs["Strings"][key];
    }

    /// <summary>Changes a saved PlayerPrefs value (a string, or under "Ints" a number) between two starts.</summary>
    public static void SetSaved(string saveFolder, string key, JsonNode value, string section = "Strings")
    {
        string file = Path.Combine(saveFolder, "PlayerPrefs.json");
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
        prefs[section][key] = value;
        File.WriteAllText(file, prefs.ToJsonString());
    }

    /// <summary>Changes one saved value that is itself JSON (a controller's or the player's data).</summary>
    public static void EditSave(string saveFolder, string key, Action<JsonObject> edit)
    {
        JsonObject value = JsonNode.Parse(Saved(saveFolder, key)).AsObject();
        edit(value);
        SetSaved(saveFolder, key, value.ToJsonString());
    }

    public static PlayerRun Play(string saveFolder, params string[] commands)
    {
        return Play(saveFolder, null, commands);
    }

    /// <summary>environment: variables for the player process (UNITY_STUB_URL_MAP, UNITY_STUB_NET, TZ).</summary>
    public static PlayerRun Play(string saveFolder, IDictionary<string, string> environment, params string[] commands)
    {
        using (Process process = StartPlayer(saveFolder, environment))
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

    private static Process StartPlayer(string saveFolder, IDictionary<string, string> environment)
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
        // Unless a test says otherwise, no outside server answers: the code's addresses lead to a closed port.
        foreach (KeyValuePair<string, string> variable in environment ?? NetworkTests.MapTo(NetworkTests.ClosedPort()))
        {
            info.Environment[variable.Key] = variable.Value;
        }
        return Process.Start(info);
    }

    /// <summary>
    /// A player kept running, for a test that chooses its next command by what the screen shows
    /// (random targets, what the robots drew). Send plays commands and returns what they printed,
    /// with their echoes.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly Process process;
        private int sent;

        public Session(string saveFolder, IDictionary<string, string> environment = null)
        {
            process = StartPlayer(saveFolder, environment);
            Send();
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
            Assert.True(process.WaitForExit(60000), "the player did not exit");
            process.Dispose();
        }
    }

    private void Add(StringBuilder text)
    {
        if (Start == null) Start = text.ToString();
        else Outputs.Add(text.ToString());
        text.Clear();
    }
}
