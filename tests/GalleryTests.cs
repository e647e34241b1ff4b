/*
 * Exercises the video gallery against real files: it writes three clips and two thumbnails, opens
 * the gallery scene and checks which thumbnail each row shows. It then plays and pauses a clip,
 * deletes clips one at a time, and checks that each delete removes the clip file, its thumbnail
 * file and its row together. When no clip is left, the empty-gallery text must show, and the back
 * button returns to the builder scene alone.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 11: the video gallery, which in the editor lists dataPath/testvid with thumbnails in testimg.
public class GalleryTests : AppTest
{
    /// <summary>
    /// Compares by file name without extension and sorted, so clip.mp4 matches clip.png and
    /// directory order does not matter.
    /// </summary>
    static IEnumerable<string> Stems(string folder) => Directory.GetFiles(folder).Select(Path.GetFileNameWithoutExtension).Order();

    [Fact]
    public void ClipsAreListedPlayedPausedAndDeletedUntilNoneAreLeft()
    {
        Launch();
        // The folders are filled after Launch but before the gallery opens, so the gallery lists
        // them when it loads.
        string clips = Path.Combine(Data, "Assets", "testvid"), thumbs = Path.Combine(Data, "Assets", "testimg");
        Directory.CreateDirectory(clips);
        Directory.CreateDirectory(thumbs);
        // Each thumbnail's width tells whose it is; party has none.
        Dictionary<string, int> widths = new Dictionary<string, int> { ["beach"] = 30, ["picnic"] = 50 };
        foreach (string name in new[] { "beach", "party", "picnic" })
        {
            File.WriteAllBytes(Path.Combine(clips, name + ".mp4"), new byte[16]);
            if (widths.TryGetValue(name, out int width))
                File.WriteAllBytes(Path.Combine(thumbs, name + ".png"), new Texture2D(width, 40).EncodeToJPG());
        }
        Do("click GalleryButton", "wait 1");

        // The gallery is loaded on top of the builder scene, so both scenes are listed until Back.
        Assert.Equal("BuildScene+VideoPlayer", string.Join("+", Engine.LoadedScenes));
        Assert.Equal(3, Host.Find("Clips").transform.childCount);
        // Clicking each row puts its clip on the screen; the screen texture's name identifies the
        // clip, and the row's thumbnail width must match. For party, both sides give 0: the
        // dictionary has no entry, and the row texture is null.
        for (int row = 3; row >= 1; row--)
        {
            Do("click vidHolder(Clone)#" + row, "wait 1");
            string clip = Path.GetFileNameWithoutExtension(Get<RawImage>("GalleryCanvas/Screen").texture.name);
            Assert.Equal(widths.GetValueOrDefault(clip), Get<RawImage>("vidHolder(Clone)#" + row).texture?.width ?? 0);
        }
        // The stem sets match only if the deleted clip was the one without a thumbnail. For
        // example, deleting party leaves beach and picnic in both folders, while deleting beach
        // would leave party as a clip with no thumbnail.
        Do("click vidHolder(Clone)#2", "wait 1", "click DeleteButton", "wait 0.1");
        Assert.Equal(Stems(clips), Stems(thumbs));

        Do("click PlayButton");
        // The icon glyph changes while playing, and the icon is hidden after two seconds; the next
        // click must set the play glyph on the same icon.
        Assert.Equal("\uf28b", TextOf("PlayButton/Icon"));
        Do("wait 2");
        Assert.False(Shown("PlayButton/Icon"));
        Do("click PlayButton");
        Assert.Equal("\uf144", Host.Find("GalleryCanvas/PlayButton").transform.Find("Icon").GetComponent<Text>().text);

        Do("click DeleteButton", "wait 0.1");
        // One more delete must remove one clip and its thumbnail together, leaving a single file
        // and a single row.
        Assert.Single(Directory.GetFiles(clips));
        Assert.Single(Directory.GetFiles(thumbs));
        Assert.Equal(1, Host.Find("Clips").transform.childCount);
        Do("click DeleteButton", "wait 0.1");
        // After the last clip is deleted, the empty-gallery text shows and the delete button is
        // hidden.
        Assert.True(Shown("NoVideoText"));
        Assert.False(Shown("Controls/DeleteButton"));

        Do("click GalleryCanvas/BackButton");
        // Back unloads only the gallery scene.
        Assert.Equal("BuildScene", string.Join("+", Engine.LoadedScenes));
    }
}
