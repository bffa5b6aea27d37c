/*
 * Checks the day cycle, the sky blend and fog for each quarter of the day, the culture-dependent
 * banner, the camera's per-layer cull distances and the menu camera's scrolling. Each test runs on
 * the base class's fresh scene.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    Material Sky => scene.sky.clearSkyMesh.GetComponent<Renderer>().material;

    [Fact]
    public void GameControllerStartsTheDayCycleWhichWrapsAtMidnight()
    {
        scene.sky.time = 0.5f;
        scene.sky.dayInterval = 10;
        Run(Frame);
        Assert.True(scene.sky.started);
        Assert.True(scene.sky.sunDirectLight.GetComponent<Light>().enabled);
        Assert.False(scene.sky.moonDirectLight.GetComponent<Light>().enabled);

        float last = 0;
        // Wrapping is detected as the first frame on which the time goes down from the value seen
        // the frame before.
        RunUntil(() => { bool wrapped = scene.sky.time < last; last = scene.sky.time; return wrapped; });
        // After the wrap, the time is expected to be exactly 0 and the moon light to have taken
        // over.
        Assert.Equal(0f, scene.sky.time);
        Assert.False(scene.sky.sunDirectLight.GetComponent<Light>().enabled);
        Assert.True(scene.sky.moonDirectLight.GetComponent<Light>().enabled);
    }

    [Theory]
    [InlineData(0.1f, true, 0.4f, "night", "morning")]
    [InlineData(0.3f, false, 0.8f, "afternoon", "morning")]
    [InlineData(0.55f, false, 0.2f, "afternoon", "evening")]
    [InlineData(0.65f, true, 0.6f, "afternoon", "evening")]
    [InlineData(0.8f, true, 0.8f, "night", "evening")]
    public void EachQuarterBlendsItsTwoSkies(float time, bool night, float blend, string main, string second)
    {
        scene.sky.fogAdder = 10;
        Run(Frame);
        scene.sky.time = time;
        // A step of 1e-5 seconds applies the newly set time in one Update while barely advancing
        // it.
        Engine.Step(1e-5f);
        Assert.Equal(night, scene.sky.night);
        Assert.Equal(blend, Sky.GetFloat("_Blend"), 3);
        Assert.Same(Texture(main), Sky.GetTexture("_MainTex"));
        Assert.Same(Texture(second), Sky.GetTexture("_Texture2"));
        // With fogAdder at 10, the fog distances are expected to be the same at every time in
        // these cases.
        Assert.Equal(47.5f, RenderSettings.fogEndDistance, 3);
        Assert.Equal(13f, RenderSettings.fogStartDistance, 3);
    }

    Texture2D Texture(string name) => name switch
    {
        "night" => scene.sky.nightSky,
        "morning" => scene.sky.morningSky,
        "afternoon" => scene.sky.afternoonSky,
        _ => scene.sky.eveningSky,
    };

    [Theory]
    [InlineData("en-US", false)]
    [InlineData("ru-RU", true)]
    public void BannerShowsOnlyForRussian(string culture, bool shown)
    {
        // The UI culture decides whether the banner is active after the first frame.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Run(Frame);
        Assert.Equal(shown, scene.banner.gameObject.activeSelf);
        // Console output is captured to check the text OnBanner prints.
        StringWriter console = new StringWriter();
        System.Console.SetOut(console);
        scene.banner.OnBanner();
        Assert.Contains("market://details?id=", console.ToString());
    }

    [Fact]
    public void CamSettingCullsLayers11To14()
    {
        Run(Frame);
        // Only layers 11 to 14 get distances, and the other 28 entries stay 0.
        float[] expected = new float[32];
        expected[11] = 25;
        expected[12] = 45;
        expected[13] = 65;
        expected[14] = 85;
        Assert.Equal(expected, scene.camera.layerCullDistances);
    }

    [Fact]
    public void MenuCameraScrollsAtTheSlidersSpeedAndWraps()
    {
        Run(Frame);
        scene.menuCamera.transform.position = new Vector3(102, 5, -10);
        scene.menuCamera.speedSlider.value = 4;
        Assert.Equal(4f, scene.menuCamera.moveSpeed);
        Run(1);
        // Starting at x 102 with speed 4, one second of movement gives 106.
        Assert.Equal(106f, scene.menuCamera.transform.position.x, 3);
        Run(1.05f);
        // Another 1.05 seconds would carry x past 110. Before that, it is expected to wrap to 0
        // with y and z kept.
        Assert.Equal(new Vector3(0, 5, -10), scene.menuCamera.transform.position);
    }
}
