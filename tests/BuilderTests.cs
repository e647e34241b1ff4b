/*
 * Checks the character builder screen: the default and saved character lists, customizing a
 * character, and picking a backdrop. Each test starts the app with Launch, and a saved list must
 * be written before that. It drives the screen by clicking object names, picking colours and
 * setting slider and dropdown values. It then checks both the model objects under Body and the
 * static Charectors data, so a change that reaches only one of them fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 4, 5 and 8: the character list, customizing a character, and the backdrop with the count.
public class BuilderTests : AppTest
{
    /// <summary>
    /// The path prefix of the model's parts; ColourOf reads a part's colour by this path and an
    /// index.
    /// </summary>
    const string Body = "Charector/CharecoterBody/";

    [Fact]
    public void DefaultCharactersAreListedAndAClickSelectsOne()
    {
        Launch();

        // The data list and the UI rows must keep the same order; a row's label is its Name
        // child's Text.
        Assert.Equal(new[] { "CHR", "CHR2" }, Charectors.charectors.Select(c => c.getName()));
        Assert.Equal(new[] { "CHR", "CHR2" }, Host.Find("PersonList/Content").transform.Cast<Transform>().Select(t => t.Find("Name").GetComponent<Text>().text));
        Assert.True(File.Exists(Path.Combine(Data, "Assets", "CHR2_full.png")));
        // CustomizeButton stays hidden until a character is selected.
        Assert.False(Shown("CustomizeButton"));

        Do("click CHR2");

        // CHR2 is the second entry, so selecting it sets actPos to 1.
        Assert.Equal(1, Charectors.actPos);
        Assert.Equal(400, Get<RawImage>("Portrait").texture.width);
        // Color32 components are bytes, so the expected colour is each channel divided by 255; 98
        // becomes about 0.384.
        Assert.Equal((Color)new Color32(98, 79, 58, 255), ColourOf(Body + "Armature/Bone/Bone.001/Head", 0));
        Assert.True(Shown("CustomizeButton"));
    }

    [Fact]
    public void SavedCharactersAreLoadedInsteadOfTheDefaults()
    {
        // The saved list is written after Reset and before Launch, so the app finds BOB at start
        // instead of the two defaults.
        Engine.Reset(Data);
        CharectorObj saved = new CharectorObj("BOB", 1.5f, "sd", Color.white, Color.black, Color.gray, Color.green, 1.2f);
        // The saved character carries six accessory flags, all off.
        saved.assetsList.AddRange(Enumerable.Repeat(false, 6));
        Charectors.charectors = new List<CharectorObj> { saved };
        Charectors.Save();

        Launch();

        Assert.Equal(new[] { "BOB" }, Charectors.charectors.Select(c => c.getName()));
        Assert.Equal(new[] { "BOB" }, Host.Find("PersonList/Content").transform.Cast<Transform>().Select(t => t.Find("Name").GetComponent<Text>().text));
        // The saved character's white must reach the model's Right Hand, the part the customizing
        // test ties to the face colour.
        Assert.Equal(Color.white, ColourOf(Body + "Right Hand", 0));
    }

    [Fact]
    public void CustomizingChangesTheModelAndTheCharacter()
    {
        Launch();
        Do("click CHR2", "click CustomizeButton", "click Hat");
        CharectorObj chr2 = Charectors.charectors[1];
        GameObject hat = Host.Find(Body + "CharectorAssets/Hat");
        // The first accessory flag follows the Hat toggle; the second click later turns both the
        // model's hat and the flag off.
        Assert.True(chr2.assetsList[0]);

        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1), white = new Color(1, 1, 1);
        // Colour steps take 0 to 255 channels, and the asserts compare them as 0 to 1 Colors: 255
        // becomes 1.
        Do("click FaceColour", "colour 255 0 0", "click TopClothColour", "colour 0 255 0", "click ClothColour", "colour 0 0 255", "click HairColour", "colour 255 255 255");
        Assert.Equal(red, ColourOf(Body + "Right Hand", 0));
        Assert.Equal(green, ColourOf(Body + "Armature/Bone/Chest", 1));
        Assert.Equal(blue, ColourOf(Body + "Armature/Bone.004/Left Leg", 1));
        Assert.Equal(white, ColourOf(Body + "Armature/Bone/Bone.001/Head/hair", 0));
        Assert.Equal((red, green, blue, white), (chr2.getFaceColor(), chr2.getTopClothColor(), chr2.getClothColor(), chr2.hairColor.GetColor()));

        Do("slider VoiceSlider 1.5", "slider ScaleSlider 1.25");
        Assert.Equal((1.5f, 1.25f), (chr2.getVoiceVal(), chr2.getScaleVal()));
        // The scale value is also applied to the Charector object's transform, not only stored.
        Assert.Equal(1.25f, Host.Find("Charector").transform.localScale.x);

        Do("click Hat");
        Assert.False(hat.activeSelf);
        Assert.False(chr2.assetsList[0]);
    }

    [Fact]
    public void ABackdropSetsTheEnvironmentAndCapsTheCount()
    {
        Launch();
        // Backdrop 3 limits the count to one option, so chCount drops to 1; backdrop 0 offers two
        // options and sets chCount to 2.
        Do("click EnvironmentButton", "click Env3");
        Assert.Equal("backdrop3", Get<RawImage>("Environment/Backdrop").texture.name);
        Assert.Equal(3, Charectors.EnvirmentPos);
        Assert.Equal(new[] { "1" }, Get<Dropdown>("CountDropdown").options.Select(o => o.text));
        Assert.Equal(1, Charectors.chCount);

        Do("click Env0");
        Assert.Equal(new[] { "1", "2" }, Get<Dropdown>("CountDropdown").options.Select(o => o.text));
        Assert.Equal(2, Charectors.chCount);
        // The dropdown index is zero-based and the count is one-based: index 0 gives a count of 1.
        Do("dropdown CountDropdown 0");
        Assert.Equal(1, Charectors.chCount);
    }
}
