/*
 * Drives the whole app through App, one xUnit fact per job: each step is a player command (click,
 * wait, swipe, back, see, lose, press, pinch, drag) passed to App.Run, and each check reads the
 * scene through App.Find, Gui or Text, or the captured console output. Each test holds its App in
 * a using block, so Dispose stops the backend, resets the engine and deletes the player folder
 * before anything else starts. Tests share the engine statics, the PLAYER_DATA variable and port
 * 5181, which is why the assembly turns off parallel runs.
 */
using System.IO;
using System.Linq;
using Fensabex.Application.Common;
using Fensabex.Application.Modules.ARGuide;
using Fensabex.Application.Modules.Build;
using Fensabex.Application.Modules.Main;
using Fensabex.Infrastructure;
using Newtonsoft.Json;
using StubPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Fensabex.Tests
{
    /// <summary>
    /// One test a job (README), each run as the player runs it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// An alpha between 0.3 and 0.8 after 0.3 seconds shows the fade is under way, neither
        /// finished nor not yet started; Startup must then give way to CheckForUpdates within three
        /// seconds of engine time.
        /// </summary>
        [Fact]
        public void StartupFadesInThenMovesToTheUpdateCheck()
        {
            using (var app = new App())
            {
                app.Run("wait 0.3");
                var logo = App.Find("Logo").GetComponent<Image>().color.a;
                Assert.InRange(logo, 0.3f, 0.8f);
                Assert.True(app.Until(() => SceneManager.GetSceneByName("CheckForUpdates").isLoaded, 3));
                Assert.False(SceneManager.GetSceneByName("Startup").isLoaded);
                Assert.Contains("Animation is ready.", app.Output);
                Assert.Equal("YOUR_BUGLY_APP_ID", BuglyAgent.AppId);
                Assert.Equal(DG.Tweening.Ease.Linear, DG.Tweening.DOTween.defaultEaseType);
            }
        }

        /// <summary>
        /// With the backend not started, Retry must be absent 0.3 s after LoadingGui shows and
        /// present 0.4 s later, so the failure must surface in that window.
        /// </summary>
        [Fact]
        public void NetworkCheckFailsWithTheServerDownAndRetrySucceedsOnceItIsBack()
        {
            using (var app = new App(serverUp: false))
            {
                Assert.True(app.Until(() => App.Find("LoadingGui") != null, 3));
                app.Run("wait 0.3");
                Assert.Null(App.Find("Retry"));
                app.Run("wait 0.4");
                Assert.NotNull(App.Find("Retry"));
                // The server starts before the click, so the retried check can pass; Retry must
                // vanish within the click itself and the intro must follow.
                app.Server.Start();
                app.Run("click Retry");
                Assert.Null(App.Find("Retry"));
                Assert.True(app.Until(() => app.Gui<StartGuideGui>() != null, 10));
                app.Run("back", "wait 1");
                Assert.False(Engine.QuitRequested);
            }
            // A second App is only possible once the first is disposed, because both bind the
            // backend to port 5181; the using blocks give that order.
            using (var app = new App(serverUp: false))
            {
                // The server stays down here, so by 1.5 s the failure dialog must be up and its
                // Cancle button must end the app.
                app.Run("wait 1.5", "click Cancle");
                Assert.True(Engine.QuitRequested);
            }
        }

        [Fact]
        public void ContentDownloadFillsTheBarThenLoadsMain()
        {
            // Complete shows once all content is fetched; the bar must then read exactly 1 and
            // three bundle folders must exist under this App's own Cache.
            using (var app = new App())
            {
                Assert.True(app.Until(() => App.Find("Complete") != null, 10));
                Assert.Equal(1f, App.Find("Progress").GetComponent<Slider>().value);
                Assert.Null(App.Find("ProgressNum"));
                Assert.Equal(3, Directory.GetDirectories(Path.Combine(app.PlayerData, "Cache")).Length);
                Assert.True(app.Until(() => SceneManager.GetSceneByName("Main").isLoaded, 2));
                Assert.False(SceneManager.GetSceneByName("CheckForUpdates").isLoaded);
            }
            using (var app = new App())
            {
                // With the audios bundle deleted from the streaming assets, Complete must not show
                // within ten seconds and Main must stay unloaded.
                File.Delete(Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles", "Android", "audios"));
                Assert.False(app.Until(() => App.Find("Complete") != null, 10));
                Assert.False(SceneManager.GetSceneByName("Main").isLoaded);
            }
        }

        [Fact]
        public void FirstRunIntroTurnsPagesThenOpensTheMainMenuAndIsSkippedNextTime()
        {
            // The default App is a first run with no saved PlayerPrefs, so the intro opens; each
            // left swipe moves one frame, and the last one, Frame2, has no NextBtn.
            using (var app = new App())
            {
                Assert.True(app.Until(() => app.Gui<StartGuideGui>()?.IsOpened == true, 10));
                app.Run("swipe left", "wait 1");
                Assert.NotNull(App.Find("Frame1"));
                Assert.Null(App.Find("Frame0"));
                Assert.NotNull(App.Find("NextBtn"));
                app.Run("swipe left", "wait 1");
                Assert.NotNull(App.Find("Frame2"));
                Assert.Null(App.Find("NextBtn"));
                app.Run("click StartBtn", "wait 1");
                Assert.True(app.Gui<MainGui>().IsOpened);
                Assert.False(app.Gui<StartGuideGui>().gameObject.activeSelf);

                // Rebooting inside the same App keeps PlayerData, so what StartBtn saved must send
                // this boot straight to the main menu with no intro loaded.
                Phone.Boot();
                Assert.True(app.Until(() => app.Gui<MainGui>()?.IsOpened == true, 10));
                Assert.Null(app.Gui<StartGuideGui>());
            }
        }

        [Fact]
        public void MainMenuSlidesTheSidePanelAndShakesTheButtonsInTurn()
        {
            // AtMainMenu seeds PlayerPrefs so the intro is skipped; the camera line comes from
            // CameraDevice.Stop, so reaching the menu must stop the AR camera.
            using (var app = App.AtMainMenu())
            {
                Assert.Contains("[camera] stop", app.Output);
                var panel = App.Find("FunctionPanel").transform;
                app.Run("click FunctionBtn", "wait 0.5");
                // Positions are compared to one decimal place: after half a second the panel must
                // rest on the FunctionPos marker, and closing must return it to FunctionStartPos.
                Assert.Equal(App.Find("FunctionPos").transform.position.x, panel.position.x, 1);
                Assert.Equal(1f, App.Find("ClosePanelBtn").transform.localScale.x);
                app.Run("click ClosePanelBtn", "wait 0.5");
                Assert.Equal(App.Find("FunctionStartPos").transform.position.x, panel.position.x, 1);

                var buttons = new[] { "GuideBtn", "BuildBtn", "ARGuideBtn", "ShowBtn" }.Select(n => App.Find(n).GetComponent<MainBtnAni>()).ToList();
                Assert.True(app.Until(() => buttons.Any(b => b.IsPlaying), 3));
                // The first button seen shaking sets the start, and the modulo wraps the walk, so
                // a start at ShowBtn (index 3) checks 3, 0, 1, 2.
                var next = buttons.FindIndex(b => b.IsPlaying);
                for (var turn = 0; turn < buttons.Count; turn++, next = (next + 1) % buttons.Count)
                {
                    // Exactly one button shakes per turn and none 1.3 s later, so shakes must
                    // neither overlap nor outlast 1.3 s.
                    Assert.True(app.Until(() => buttons[next].IsPlaying, 3));
                    Assert.Single(buttons, b => b.IsPlaying);
                    app.Run("wait 1.3");
                    Assert.DoesNotContain(buttons, b => b.IsPlaying);
                }
            }
        }

        [Fact]
        public void AboutUsOpensThePhoneAndTheWebSite()
        {
            using (var app = App.AtMainMenu())
            {
                // The phone and web links are checked only through the captured output, which must
                // hold one OpenURL line for each.
                app.Run("click FunctionBtn", "wait 0.5", "click AboutBtn", "wait 1", "click Phone", "click Web");
                Assert.Contains("[phone] OpenURL tel:01000000000", app.Output);
                Assert.Contains("[phone] OpenURL http://www.studio.example", app.Output);
                app.Run("click BackBtn", "wait 1");
                Assert.False(app.Gui<Application.Modules.AboutUs.AboutUsGui>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void HelpOpensAndGoesBack()
        {
            // The same HelpGui instance is read before and after BackBtn, so IsOpened must flip on
            // that object.
            using (var app = App.AtMainMenu())
            {
                app.Run("click FunctionBtn", "wait 0.5", "click HelpBtn", "wait 1");
                var help = app.Gui<Application.Modules.Help.HelpGui>();
                Assert.True(help.IsOpened);
                app.Run("click BackBtn", "wait 1");
                Assert.False(help.IsOpened);
            }
        }

        [Fact]
        public void VillageGuidePlaysThePlacesVideoUntilItEnds()
        {
            using (var app = App.AtMainMenu())
            {
                // The place is clicked by its label; the 00:12 duration label matches the
                // 12-second wait, after which the player object must be gone and the end message
                // printed.
                app.Run("click GuideBtn", "wait 1", "click Guide", "click 主题雕塑", "wait 1");
                var video = App.Find("QtVideoPlayer").GetComponent<VideoPlayer>();
                Assert.EndsWith("/resources/yezizhai/Videos/zhutidiaosu.mp4", video.url);
                Assert.True(video.isPlaying);
                Assert.Equal("00:12", App.Text("MaxTime"));
                app.Run("wait 12");
                Assert.Null(App.Find("QtVideoPlayer"));
                Assert.Contains("视频播放完成", app.Output);

                // A click on the next place must print the other message.
                app.Run("click 街居风貌", "wait 0.5");
                Assert.Contains("找不到对应视频", app.Output);
                app.Run("click Back", "wait 1");
                Assert.False(app.Gui<YeZiGuideGui>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void ProjectionRoomListsBothKindsWithThumbnailsAndPlaysOne()
        {
            using (var app = App.AtMainMenu())
            {
                app.Run("click ShowBtn", "wait 1");
                // Each list must hold two items, and the first thumbnail's sprite is 320 wide,
                // which shows the image reached the item.
                Assert.Equal(2, App.Find("Content1").GetComponent<ItemList>().Count);
                Assert.Equal(2, App.Find("Content2").GetComponent<ItemList>().Count);
                Assert.Equal(320, App.Find("CocoItem1").GetComponent<Image>().overrideSprite.rect.width);
                app.Run("click CocoItem1", "wait 1");
                var video = App.Find("QtVideoPlayer").GetComponent<VideoPlayer>();
                Assert.EndsWith("/Videos/coco2.mp4", video.url);
                Assert.True(video.isPlaying);
                // Clicking the backdrop must stop playback and remove VideoObj.
                app.Run("click VideoBg");
                Assert.False(video.isPlaying);
                Assert.Null(App.Find("VideoObj"));

                // The transform is kept from the first player, so these rotations also prove other
                // items reuse it: full screen gives z 270, back and a new item give 0, full screen
                // again 270.
                var panel = video.transform;
                app.Run("click CocoItem0", "wait 0.5", "click FullScreen");
                Assert.Equal(270, panel.localEulerAngles.z, 1);
                app.Run("back", "click CocoItem1", "wait 0.5");
                Assert.Equal(0, panel.localEulerAngles.z, 1);
                app.Run("click FullScreen");
                Assert.Equal(270, panel.localEulerAngles.z, 1);
            }
        }

        [Fact]
        public void BuildingsShowInfoAndTheModelFollowsButtonsAndFingers()
        {
            using (var app = App.AtMainMenu())
            {
                app.Run("click BuildBtn", "wait 0.5");
                Assert.NotNull(App.Find("GuidePlane"));
                // Clicking GuidePlane then Build2 must fill the title and height texts.
                app.Run("click GuidePlane", "click Build2", "wait 0.2");
                Assert.Equal("村委会行政服务综合楼", App.Text("TitleTxt"));
                Assert.Equal("12.75米", App.Text("HeightTxt"));
                // Model 1 is the one shown for Build2; its rotation is captured after selection,
                // so RotateBtn must add 45 degrees and ResetBtn must leave it 20 degrees from that
                // capture and back at the origin.
                var model = App.Find("1").transform;
                var turned = model.localRotation;
                app.Run("click RotateBtn");
                Assert.Equal(45, Quaternion.Angle(turned, model.localRotation), 1);
                app.Run("click ResetBtn");
                Assert.Equal(20, Quaternion.Angle(turned, model.localRotation), 1);
                Assert.Equal(Vector3.zero, model.localPosition);

                // Two presses on model 1 must print exactly one Build1 play line.
                app.Run("press 1", "press 1");
                Assert.Single(app.Output.Split('\n'), l => l.StartsWith("[audio] play Build1"));
                // After pinch 100 30 the scale must exceed 31, and drag 1 50 0 must put model 1 at
                // x 50; pinch 6000 0 must then stop at exactly 120.
                app.Run("pinch 100 30", "drag 1 50 0");
                Assert.True(model.localScale.x > 31);
                Assert.Equal(50, model.localPosition.x, 1);
                app.Run("pinch 6000 0");
                Assert.Equal(120, model.localScale.x);
            }
        }

        [Fact]
        public void SelfieGuideCyclesItsPosesAndHides()
        {
            using (var app = App.AtMainMenu())
            {
                // Selfie mode starts at Pose0; NextBtn swaps to Pose1 and hides TitlePlane, and
                // both BackBtn and the back key must close CircleDisplay and restore TitlePlane.
                app.Run("click BuildBtn", "wait 0.5", "click GuidePlane", "click SelfieBtn", "wait 0.5");
                Assert.NotNull(App.Find("Pose0"));
                app.Run("click NextBtn");
                Assert.NotNull(App.Find("Pose1"));
                Assert.Null(App.Find("Pose0"));
                Assert.Null(App.Find("TitlePlane"));
                app.Run("click BackBtn");
                Assert.Null(App.Find("CircleDisplay"));
                Assert.NotNull(App.Find("TitlePlane"));
                app.Run("click SelfieBtn");
                Assert.NotNull(App.Find("Pose0"));
                app.Run("back");
                Assert.Null(App.Find("CircleDisplay"));
                Assert.NotNull(App.Find("TitlePlane"));
            }
        }

        [Fact]
        public void PhotoIsSavedToTheGalleryAndShared()
        {
            using (var app = App.AtMainMenu())
            {
                app.Run("click BuildBtn", "wait 0.5", "click GuidePlane", "click PhotoBtn", "wait 0.5");
                // The share background is 750 wide, but the single file saved under
                // Gallery/TaldeTec must decode to 450 wide.
                Assert.Equal(750, App.Find("ShareBG").GetComponent<Image>().overrideSprite.rect.width);
                app.Run("click DownloadBtn", "wait 0.2");
                var saved = Directory.GetFiles(Path.Combine(app.PlayerData, "Gallery", "TaldeTec")).Single();
                // LoadImage replaces the 2 by 2 starting size with the decoded image's, so width
                // reads the saved file's.
                var picture = new Texture2D(2, 2);
                Assert.True(picture.LoadImage(File.ReadAllBytes(saved)));
                Assert.Equal(450, picture.width);
                Assert.Equal("已保存", App.Text("DownloadTxt"));
                app.Run("click ShareQQBtn", "wait 0.5");
                // The QQ share must print this JSON, with the ScreenShot.png path inside this
                // App's PlayerData, and then show the toast.
                Assert.Contains("[share] QQ: {\"contentType\":2,\"shareType\":2,\"imagePath\":\"" + Path.Combine(app.PlayerData, "ScreenShot.png") + "\"}", app.Output);
                Assert.Equal("分享成功", App.Text("Toast/Text"));
                // Model 0's drag script stays disabled while the photo screen is open and must
                // come back after BackBtn.
                var model = App.Find("0").GetComponent<FensaBex.Common.DragObject>();
                Assert.False(model.enabled);
                app.Run("click BackBtn", "wait 0.5");
                Assert.True(model.enabled);
            }
        }

        [Fact]
        public void ArGuidePlaysEachPicturesVideoAndKeepsItOnLoss()
        {
            using (var app = App.AtMainMenu())
            {
                app.Run("click ARGuideBtn", "wait 0.5");
                Assert.NotNull(App.Find("HelpPlane"));
                // HelpPlane shows on entry; after a second, seeing yezizhai1 must start its video,
                // hide the help and place Video under that target.
                app.Run("wait 1", "see yezizhai1", "wait 0.5");
                var video = App.Find("ARVideoPlayer").GetComponent<VideoPlayer>();
                Assert.EndsWith("/Videos/yezizhai1.mp4", video.url);
                Assert.True(video.isPlaying);
                Assert.Null(App.Find("HelpPlane"));
                Assert.NotNull(App.Find("yezizhai1/Video"));
                // Losing the target must keep the video: VideoCanvas appears and the player
                // renders to a texture.
                app.Run("lose yezizhai1");
                Assert.NotNull(App.Find("VideoCanvas"));
                Assert.Equal(VideoRenderMode.RenderTexture, video.renderMode);
                app.Run("see yezizhai3", "wait 0.5");
                Assert.EndsWith("/Videos/yezizhai3.mp4", video.url);
                Assert.True(video.isPlaying);
                // The see and lose chain ends on yezizhai3 again, and its video must still be
                // playing.
                app.Run("lose yezizhai3", "see yezizhai5", "lose yezizhai5", "see yezizhai3", "wait 0.5");
                Assert.True(video.isPlaying);
            }
        }

        [Fact]
        public void ArGuideCharactersSpeakFourTimedCaptions()
        {
            using (var app = App.AtMainMenu())
            {
                // Times add up from the sighting: captions must change at about 6.9, 38.4, 62.4
                // and 67.4 s (0.2 + 6.7, then +31.5, +24, +5); smt shows only with the fourth,
                // Models lasts to 77.4 s and is gone by 78.4 s, when Searching shows.
                app.Run("click ARGuideBtn", "wait 1.5", "see yezizhai5", "wait 0.2");
                Assert.Equal("Girls", App.Find("Models").GetComponent<AudioSource>().clip.name);
                Assert.NotNull(App.Find("GirdsModel"));
                app.Run("wait 6.7");
                Assert.StartsWith("大家好", App.Text("ModelTxt"));
                app.Run("wait 31.5");
                Assert.StartsWith("椰子寨村是", App.Text("ModelTxt"));
                app.Run("wait 24");
                Assert.StartsWith("为纪念", App.Text("ModelTxt"));
                Assert.Null(App.Find("smt"));
                app.Run("wait 5");
                Assert.NotNull(App.Find("smt"));
                Assert.StartsWith("下面请大家", App.Text("ModelTxt"));
                app.Run("wait 10");
                Assert.NotNull(App.Find("Models"));
                app.Run("wait 1");
                Assert.Null(App.Find("Models"));
                Assert.NotNull(App.Find("Searching"));
            }
        }

        [Fact]
        public void ArGuideControlsTorchHelpRefreshAndBack()
        {
            using (var app = App.AtMainMenu())
            {
                // LightBtn must set the torch flag on CameraDevice and hide the Off child, which
                // is matched as LightBtn/Off.
                app.Run("click ARGuideBtn", "wait 0.5", "click CloseBtn");
                Assert.Null(App.Find("HelpPlane"));
                app.Run("click HelpBtn");
                Assert.NotNull(App.Find("HelpPlane"));
                app.Run("click LightBtn");
                Assert.True(Vuforia.CameraDevice.Instance.IsTorchOn);
                Assert.Null(App.Find("LightBtn/Off"));
                // RefreshBtn after a video has started must stop the player and show ScanEffect.
                app.Run("wait 1", "see yezizhai2", "wait 0.5", "click RefreshBtn");
                Assert.False(App.Find("ARVideoPlayer").GetComponent<VideoPlayer>().isPlaying);
                Assert.NotNull(App.Find("ScanEffect"));
                // BackBtn must switch the torch off, deactivate the AR screen and make MainGui the
                // last loaded gui again.
                app.Run("click BackBtn", "wait 0.5");
                Assert.False(Vuforia.CameraDevice.Instance.IsTorchOn);
                Assert.False(app.Gui<ARGuideGui>().gameObject.activeSelf);
                Assert.Same(app.Gui<MainGui>(), GuiManager.Instance.LastLoadedGui);
            }
        }

        [Fact]
        public void ArScanModeHidesTheOtherScreensUntilItEnds()
        {
            using (var app = App.AtMainMenu())
            {
                // Opening the build screen must deactivate MainGui and remove Banner; BackBtn must
                // bring both back.
                app.Run("click BuildBtn", "wait 0.5");
                Assert.False(app.Gui<MainGui>().gameObject.activeSelf);
                Assert.Null(App.Find("Banner"));
                app.Run("click BackBtn", "wait 0.5");
                Assert.True(app.Gui<MainGui>().gameObject.activeSelf);
                Assert.NotNull(App.Find("Banner"));
            }
        }

        [Fact]
        public void BackKeyClosesOverlaysFirstThenGoesBackAndAsksBeforeQuitting()
        {
            using (var app = App.AtMainMenu())
            {
                // The back key closes the outermost thing first: the first press closes only the
                // video, the second leaves the projection room.
                app.Run("click ShowBtn", "wait 1", "click CombatItem0", "wait 0.5", "back");
                Assert.Null(App.Find("VideoObj"));
                app.Run("back", "wait 0.5");
                Assert.False(app.Gui<ProjectionRoomGui>().gameObject.activeSelf);

                // The build screen keeps the same order: GuidePlane closes before the screen does.
                app.Run("click BuildBtn", "wait 0.5", "back");
                Assert.Null(App.Find("GuidePlane"));
                app.Run("back", "wait 0.5");
                Assert.False(app.Gui<BuildGui>().gameObject.activeSelf);

                // With the side panel open, back must close the panel without raising ShowPop.
                app.Run("click FunctionBtn", "wait 0.5", "back", "wait 0.5");
                Assert.False(app.Gui<MainGui>().isPanelShow());
                Assert.Null(App.Find("ShowPop"));
                // Back on the bare menu must ask in Message; CancleBtn keeps the app running and
                // OkBtn requests the quit.
                app.Run("back");
                Assert.Equal("是否退出应用", App.Text("Message"));
                app.Run("click CancleBtn");
                Assert.False(Engine.QuitRequested);
                app.Run("back", "click OkBtn");
                Assert.True(Engine.QuitRequested);
            }
        }

        [Fact]
        public void SavedTokenGoesOutOnEveryRequest()
        {
            // The test makes its own player folder, which App adopts and deletes in Dispose, and
            // saves there a SettingData whose Token is the Base64 of visitor-42.
            var playerData = Directory.CreateTempSubdirectory("player").FullName;
            Directory.CreateDirectory(Path.Combine(playerData, "files", "UserData"));
            var token = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("visitor-42"));
            File.WriteAllText(Path.Combine(playerData, "files", "UserData", "SettingData.json"), JsonConvert.SerializeObject(new SettingData { Token = token }));
            using (var app = new App(playerData: playerData))
            {
                // It is still a first run, so the intro opens; both requests must show in the
                // output with the token as plain visitor-42.
                Assert.True(app.Until(() => app.Gui<StartGuideGui>() != null, 10));
                app.Run("click StartBtn", "wait 0.5", "click GuideBtn", "wait 1", "click 沿河步行栈道", "wait 0.5");
                Assert.Contains("/api/NetChecker/Check -> 200 (Authorization: Bearer visitor-42)", app.Output);
                Assert.Contains("/GuideVideo/GetGuideVideos -> 200 (Authorization: Bearer visitor-42)", app.Output);
            }
        }

        [Fact]
        public void BundleListNamesEachFileWithSizeAndMd5()
        {
            // WriteAllText writes UTF-8 without a BOM, so gui holds 3 bytes and main 5, which
            // gives the TotalSize of 8; after the second Generate only gui and main may be listed,
            // so AbInfos.json must not list itself.
            var folder = Directory.CreateTempSubdirectory("bundles").FullName;
            File.WriteAllText(Path.Combine(folder, "gui"), "abc");
            File.WriteAllText(Path.Combine(folder, "main"), "hello");
            AbFileInfoGenerator.Generate(folder, "AbInfos.json");
            AbFileInfoGenerator.Generate(folder, "AbInfos.json");
            var list = JsonConvert.DeserializeObject<AbInfo>(File.ReadAllText(Path.Combine(folder, "AbInfos.json")));
            Assert.Equal(8, list.TotalSize);
            Assert.Equal(new[] { "gui", "main" }, list.AbFileInfos.Select(f => f.FileName).OrderBy(n => n));
            // The expected value is the MD5 of the three bytes abc, in upper-case hex.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", list.AbFileInfos.Single(f => f.FileName == "gui").MD5);
            Directory.Delete(folder, true);
        }
    }
}
