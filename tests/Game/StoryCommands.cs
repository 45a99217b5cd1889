using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

/// <summary>Builds the command list of a story play: starting a chapter, finding marks, leaving the level end.</summary>
public abstract class StoryCommands
{
    protected const string Main = "UIRoot/UIMainView(Clone)/GroupTop/";
    protected const string Chapter1 = "UIRoot/UIMainView(Clone)/StoryRoot/UIMainStoryView(Clone)/Viewport/Content/UIItemMainStory(Clone)";
    protected const string Chapter2 = Chapter1 + "#2";
    protected const string Opera = "UIRoot/UIOperaView(Clone)/";
    protected const string LevelEnd = "UIRoot/UILevelEndView(Clone)/";

    protected readonly List<string> commands = new List<string>();

    /// <summary>A new save folder after a first start, with one saved value changed.</summary>
    protected static string EditedSave(string key, Action<JsonObject> edit)
    {
        string save = PlayerRun.NewSaveFolder();
        PlayerRun.Play(save, "quit");
        PlayerRun.EditSave(save, key, edit);
        return save;
    }

    protected static string Mark(int level, string picture, int group)
    {
        string half = picture == "Top" ? "TopMask/Top" : "BottomMask/Bottom";
        return string.Format("click UIRoot/UIBattleView(Clone)/LevelRoot/LevelItem_{0}(Clone)/{1}/Mark{2}/btnClick", level, half, group);
    }

    /// <summary>Adds a screen command; its output is run.Outputs[index].</summary>
    protected int Screen()
    {
        commands.Add("screen");
        return commands.Count - 1;
    }

    /// <summary>The loading view, then the dialogue before the level, skipped.</summary>
    protected void Start(string cell)
    {
        commands.Add("click " + cell + "/GroupFind/btnStart");
        commands.Add("wait 3");
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 2");
    }

    protected void FindAll(int level)
    {
        for (int group = 1; group <= 3; group++) commands.Add(Mark(level, "Top", group));
        commands.Add("wait 2");
    }

    /// <summary>The level end's button, then the dialogue after the level, skipped.</summary>
    protected void Leave(string button)
    {
        commands.Add("click " + LevelEnd + "GroupWin/" + button);
        commands.Add("wait 1");
        commands.Add("click " + Opera + "btnSkip");
        commands.Add("wait 3");
    }
}
