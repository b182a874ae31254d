/*
 * Checks three library pieces on their own, with no app start: a cube that reports hits on a
 * target to a demo page, the web view helper's screen size, and post-processing attributes that
 * keep their constructor values.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class LibraryTests : AppTest
{
    [Fact]
    public void CubeReportsTheSecondsSinceStartToTheDemoOnTargetHitsOnly()
    {
        SceneManager.CreateScene("Demo");
        UniWebViewCube cube = new GameObject("Cube").AddComponent<UniWebViewCube>();
        cube.webViewDemo = new GameObject("Demo").AddComponent<UniWebDemo>();
        Example.Call(cube, "Start");
        // The 300 ms sleep makes the first reported time at least 0.3 s, which the pattern in the
        // first alert checks.
        System.Threading.Thread.Sleep(300);
        // A collision with anything not named Target prints nothing.
        Example.Call(cube, "OnCollisionEnter", new Collision(new GameObject("Wall")));
        Assert.Equal(string.Empty, output.ToString());
        Example.Call(cube, "OnCollisionEnter", new Collision(new GameObject("Target")));
        Example.Call(cube, "OnCollisionEnter", new Collision(new GameObject("Target")));
        string[] alerts = output.ToString().Trim().Split('\n');
        Assert.Equal(2, alerts.Length);
        // Only the first alert says first hit. The second hit still prints, but with different
        // wording.
        Assert.Matches(@"^Demo page alert: first hit after 0\.[3-9]\d s", alerts[0]);
        Assert.StartsWith("Demo page alert: hit after ", alerts[1]);
    }

    [Fact]
    public void HelperGivesTheScreenSize()
    {
        Screen.SetResolution(720, 1280, true);
        Assert.Equal(720, UniWebViewHelper.screenWidth);
        Assert.Equal(1280, UniWebViewHelper.screenHeight);
        // The resolution is set to 1080 by 1920 again afterwards.
        Screen.SetResolution(1080, 1920, true);
    }

    [Fact]
    public void PostProcessingAttributesKeepTheirValues()
    {
        GetSetAttribute getSet = new GetSetAttribute("exposure") { dirty = true };
        Assert.Equal("exposure", getSet.name);
        Assert.True(getSet.dirty);
        Assert.Equal(0.5f, new MinAttribute(0.5f).min);
        Assert.Equal("GetWheelValue", new TrackballAttribute("GetWheelValue").method);
    }
}
