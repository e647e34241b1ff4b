using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 11: the video gallery, which in the editor lists dataPath/testvid with thumbnails in testimg.
public class GalleryTests : AppTest
{
    [Fact]
    public void ClipsAreListedPlayedPausedAndDeletedUntilNoneAreLeft()
    {
        Launch();
        string clips = Path.Combine(Data, "Assets", "testvid"), thumbs = Path.Combine(Data, "Assets", "testimg");
        Directory.CreateDirectory(clips);
        Directory.CreateDirectory(thumbs);
        foreach (string name in new[] { "a", "b" })
        {
            File.WriteAllBytes(Path.Combine(clips, name + ".mp4"), new byte[16]);
            File.WriteAllBytes(Path.Combine(thumbs, name + ".png"), new Texture2D(60, 40).EncodeToJPG());
        }
        Do("click GalleryButton", "wait 1");

        Assert.Equal("BuildScene+VideoPlayer", string.Join("+", Engine.LoadedScenes));
        Assert.Equal(2, Host.Find("Clips").transform.childCount);
        Assert.Equal(60, Host.Find("Clips").transform.GetChild(0).GetComponent<RawImage>().texture.width);
        Assert.Contains(Get<RawImage>("GalleryCanvas/Screen").texture.name, new[] { "a.mp4", "b.mp4" });

        Do("click PlayButton");
        Assert.Equal("\uf28b", TextOf("PlayButton/Icon"));
        Do("wait 2");
        Assert.False(Shown("PlayButton/Icon"));
        Do("click PlayButton");
        Assert.Equal("\uf144", Host.Find("GalleryCanvas/PlayButton").transform.Find("Icon").GetComponent<Text>().text);

        Do("click DeleteButton", "wait 0.1");
        Assert.Single(Directory.GetFiles(clips));
        Assert.Single(Directory.GetFiles(thumbs));
        Assert.Equal(1, Host.Find("Clips").transform.childCount);
        Do("click DeleteButton", "wait 0.1");
        Assert.True(Shown("NoVideoText"));
        Assert.False(Shown("Controls/DeleteButton"));

        Do("click GalleryCanvas/BackButton");
        Assert.Equal("BuildScene", string.Join("+", Engine.LoadedScenes));
    }
}
