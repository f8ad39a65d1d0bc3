/*
 * Drives the entrance scene through the World base and the SceneKit helpers. The scene is built
 * either by a sceneLoaded hook around real scene loads or directly by Host.Build. Time then
 * advances with Host.Frame and Host.Play, and the tests read canvases by name, private audio
 * sources through Host.Get and the children that EntranceScene.Children returns. The tests cover
 * the cartoon intro and its skip, the clouds, a tapped child walking into "关卡选择", and untapped
 * children disappearing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneKit;

// Jobs 1 and 2: the entrance scene and picking a child.
public class EntranceTests : World
{
    /// <summary>
    /// Reads a private AudioSource field of a manager by its name through Host.Get, so a test can
    /// check which clip is loaded or whether it is playing.
    /// </summary>
    static AudioSource Source(MonoBehaviour manager, string field)
    {
        return (AudioSource)Host.Get(manager, field);
    }

    static void Load()
    {
        // SceneManager.LoadScene finishes on the next frame, so the two frames let the load
        // complete and give the new objects a first update before any assertion.
        SceneManager.LoadScene(EntranceScene.Name);
        Host.Frame();
        Host.Frame();
    }

    [Fact]
    public void FirstLoadPlaysTheCartoonThenSkipOrItsEndShowsTheCanvasesAndLaterLoadsSkipIt()
    {
        // The hook makes every real load of the entrance scene build its content. The finally
        // block removes it so the handler does not outlive this test.
        SceneManager.sceneLoaded += Built;
        try
        {
            Load();
            Assert.True(GameObject.Find("卡通画布").activeSelf);
            Assert.Null(GameObject.Find("探索画布"));
            Assert.Equal("入口_大家好", Source(VoiceManager.Instance, "_source").clip.name);
            Assert.True(Source(Singleton<AudioManager>.Instance, "_bgm").isPlaying);
            // After 1.1 seconds the voice has moved on from the greeting clip to "入口1".
            Host.Play(1.1f);
            Assert.Equal("入口1", Source(VoiceManager.Instance, "_source").clip.name);

            // Skip removes the cartoon canvas, shows both other canvases and stops the voice. One
            // frame later there is one child, and seven more seconds bring a second.
            Host.Click(GameObject.Find("Skip"));
            Assert.Null(GameObject.Find("卡通画布"));
            Assert.NotNull(GameObject.Find("探索画布"));
            Assert.NotNull(GameObject.Find("闯关画布"));
            Assert.False(Source(VoiceManager.Instance, "_source").isPlaying);
            Host.Frame();
            Assert.Single(EntranceScene.Children());
            Host.Play(7);
            Assert.Equal(2, EntranceScene.Children().Length);

            // The cartoon ending on its own does the same as skip; a later load shows no cartoon.
            Fresh();
            Load();
            // With no skip, 20.1 seconds end the cartoon with the same result as skip. The second
            // Load then checks that a repeat visit opens on "探索画布" with no cartoon.
            Host.Play(20.1f);
            Assert.Null(GameObject.Find("卡通画布"));
            Assert.NotNull(GameObject.Find("探索画布"));
            Assert.Single(EntranceScene.Children());
            Load();
            Assert.NotNull(GameObject.Find("探索画布"));
            Assert.False(GameObject.Find("EntranceMgr").GetComponent<EntranceMgr>() == null);
            Assert.Null(GameObject.Find("卡通画布"));
            Assert.Single(EntranceScene.Children());
        }
        finally
        {
            SceneManager.sceneLoaded -= Built;
        }
    }

    [Fact]
    public void CloudsComeEveryFiveSecondsDriftLeftAndGoAtAWall()
    {
        // Built directly, with no scene load. The first cloud is there after one frame and a
        // second after five seconds, by which time the first has drifted more than two units left;
        // thirty more seconds remove it.
        Host.Build(EntranceScene.Build);
        Host.Frame();
        Transform clouds = GameObject.Find("Clouds").transform;
        Assert.Equal(1, clouds.childCount);
        Transform first = clouds.GetChild(0);
        float x = first.position.x;
        Host.Play(5);
        Assert.Equal(2, clouds.childCount);
        Assert.True(first.position.x < x - 2);
        Host.Play(30);
        // Unity's overloaded == reports a destroyed object as null, which is how its removal is
        // detected.
        Assert.True(first == null);
    }

    [Fact]
    public void TappingAWalkingChildTakesItThroughTheDoorAndLoadsTheOrderScene()
    {
        // Gold is set before the build so the later check can show that picking a child leaves it
        // at 12.
        PlayerPrefs.SetInt("Gold", 12);
        Host.Build(EntranceScene.Build);
        Host.Frame();
        Host.Click(GameObject.Find("Skip"));
        // At 13.5 seconds after the skip, exactly one child is on screen; Single would throw
        // otherwise.
        Host.Play(13.5f);
        EntrancePlayeCtrl picked = EntranceScene.Children().Single();
        Tap(picked.objTouch.transform.position);
        // The child that comes in while the picked one walks to the door can't be picked.
        Host.Play(0.6f);
        EntrancePlayeCtrl other = EntranceScene.Children().Single(c => c != picked);
        Tap(other.objTouch.transform.position);

        // PlayUntil waits up to five seconds for the picked child's WalkBack object to show, at
        // (2.2, -4.8, 0) and playing "Walk".
        Assert.True(PlayUntil(() => picked.WalkBack.gameObject.activeSelf, 5));
        Assert.True(picked.transform.position == new Vector3(2.2f, -4.8f, 0));
        Assert.Equal("Walk", picked.WalkBack.animation.lastAnimationState.name);
        Assert.Equal(12, SingletonNormal<GameData>.Instance.Gold);
        Host.Play(1.1f);
        // About 1.1 seconds later the door armature plays "OpenClose", and one second after that
        // the active scene is "关卡选择".
        Assert.Equal("OpenClose", GameObject.Find("门").GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationState.name);
        Host.Play(1);
        Assert.Equal("关卡选择", SceneManager.GetActiveScene().name);
        Host.Play(3);
        // Three more seconds let the player name be stored from the picked child. The log line
        // must appear exactly once, so the scene change is made a single time even though a second
        // child was tapped.
        Assert.Equal(picked.RoleName, SingletonNormal<GameData>.Instance.PlayerName);
        Assert.Single(Debug.Logs.FindAll(l => l.Contains("进入关卡选择场景")));
    }

    [Fact]
    public void UntappedChildrenVanishAtAWall()
    {
        Host.Build(EntranceScene.Build);
        Host.Frame();
        Host.Click(GameObject.Find("Skip"));
        Host.Frame();
        // Eight seconds after entering, the only child is destroyed without having been tapped.
        EntrancePlayeCtrl first = EntranceScene.Children().Single();
        Host.Play(8);
        Assert.True(first == null);
    }

    /// <summary>
    /// sceneLoaded handler. It builds the entrance objects only for a scene carrying the entrance
    /// name, so loads of other scenes, such as "关卡选择", are left alone.
    /// </summary>
    static void Built(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == EntranceScene.Name)
            EntranceScene.Build();
    }
}
