/*
 * Round-trips the characters list through Charectors.Save and Load in a temp data folder created
 * for each test and deleted on Dispose, with Engine.Reset pointing the app at it. Parallel test
 * runs are switched off for the whole assembly because the tests share static state such as
 * Charectors.charectors and the engine. One test checks that every field survives the round trip.
 * The other checks that Load throws on a file of another type and keeps the list it had.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Job 17: the saved characters file.
public class SavedCharactersTests : IDisposable
{
    /// <summary>
    /// Each test gets its own temp folder, since xUnit builds a new class instance for every test.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("app").FullName;

    /// <summary>
    /// Resetting in the constructor points the engine and the storage location at this folder
    /// before each test.
    /// </summary>
    public SavedCharactersTests() => Engine.Reset(data);
    public void Dispose() => Directory.Delete(data, true);

    [Fact]
    public void SaveAndLoadKeepEveryCharacterAndItsFields()
    {
        // Every colour channel differs across the slots, so a swapped colour shows up in the
        // asserts.
        CharectorObj first = new CharectorObj("CHR", 0.7f, "sm", new Color(0.1f, 0.2f, 0.3f), new Color(0.4f, 0.5f, 0.6f), new Color(0.7f, 0.8f, 0.9f), new Color(1f, 0f, 0.5f), 1.3f);
        first.assetsList.AddRange(new[] { true, false, true });
        CharectorObj second = new CharectorObj("CHR2", 1.2f, "sd", Color.black, Color.white, Color.gray, Color.green, 0.8f);
        second.assetsList.AddRange(new[] { false, false, false });
        Charectors.charectors = new List<CharectorObj> { first, second };
        // actPos is set to 1 to show that Load resets it to 0 rather than restoring it.
        Charectors.actPos = 1;

        Charectors.Save();
        // A fresh empty list before Load proves the characters come back from disk.
        Charectors.charectors = new List<CharectorObj>();
        Charectors.Load();

        Assert.Equal(0, Charectors.actPos);
        Assert.Equal(2, Charectors.charectors.Count);
        CharectorObj loaded = Charectors.charectors[0];
        Assert.Equal(("CHR", 0.7f, "sm", 1.3f), (loaded.getName(), loaded.getVoiceVal(), loaded.getMood(), loaded.getScaleVal()));
        Assert.Equal(new[] { true, false, true }, loaded.assetsList);
        Assert.Equal((0.1f, 0.2f, 0.3f), (loaded.getFaceColor().r, loaded.getFaceColor().g, loaded.getFaceColor().b));
        Assert.Equal((0.4f, 0.5f, 0.6f), (loaded.getClothColor().r, loaded.getClothColor().g, loaded.getClothColor().b));
        Assert.Equal((0.7f, 0.8f, 0.9f), (loaded.getTopClothColor().r, loaded.getTopClothColor().g, loaded.getTopClothColor().b));
        // Hair colour is read through R, G and B members, not the r, g and b used by the other
        // colours.
        Assert.Equal((1f, 0f, 0.5f), (loaded.hairColor.R, loaded.hairColor.G, loaded.hairColor.B));
        Assert.Equal(("CHR2", "sd", 0.8f), (Charectors.charectors[1].getName(), Charectors.charectors[1].getMood(), Charectors.charectors[1].getScaleVal()));
    }

    [Fact]
    public void LoadRefusesAFileHoldingAnotherType()
    {
        // Writes a Hashtable where Load expects characters, using the same binary format and file
        // name.
        using (FileStream file = File.Create(Charectors.getStorageLocation() + "savedGames.gd"))
            new BinaryFormatter().Serialize(file, new Hashtable { ["name"] = "CHR" });
        List<CharectorObj> before = Charectors.charectors = new List<CharectorObj>();

        Assert.Throws<SerializationException>(() => Charectors.Load());
        // Same instance: the failed Load must not replace the list.
        Assert.Same(before, Charectors.charectors);
    }
}
